/*
 * Sends type 0x0102 with no payload through the shared tool connection. Size keeps the base
 * default of zero.
 */
namespace BraraTia.SoundMaker.Framework.Preview.Communications.Tool
{
    /// <summary>
    /// 接続直後にビューワのプレイヤをすべて止めて初期状態に戻させるパケットです(ペイロードなし)。
    /// </summary>
    public class ResetPacket : ToolPacket
    {
        public override ushort PacketType
        {
            get { return 0x0102; }
        }

        /// <summary>
        /// 送信します(接続処理中に呼ばれるので接続状態は見ません)。
        /// </summary>
        public static void Send()
        {
            SendPacket(new ResetPacket());
        }

        /// <summary>
        /// There is nothing to read, since this packet carries no payload.
        /// </summary>
        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
        }
    }
}
