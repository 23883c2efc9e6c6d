/*
 * Handles the target's heartbeat: Read restarts the shared timeout clock in SreSyncPacket, and
 * Write answers with a header of size zero.
 */
namespace BraraTia.SoundMaker.Framework.Preview.Communications.Sync
{
    /// <summary>
    /// ターゲットが一定間隔で送るハートビート。受信でタイムアウトをリセットし、同じタイプの空パケットで応答します。
    /// </summary>
    public class SyncHeartbeatPacket : SyncPacket
    {
        /// <summary>
        /// パケットタイプ
        /// </summary>
        public const ushort Type = 0x0001;

        public override ushort PacketType
        {
            get { return Type; }
        }

        public override ushort Size
        {
            get { return 0; }
        }

        /// <summary>
        /// 受信(内容はなし)
        /// </summary>
        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
            // Any payload is skipped by its header size before the reset, so DoTimeOut stays false
            // until TimeOut ms pass without another heartbeat.
            reader.ReadBytes((int)header.Size);
            SreSyncPacket.ResetTimeOut();
        }

        /// <summary>
        /// 応答(ヘッダのみ)
        /// </summary>
        public override CommPacketHeader Write(ProtocolSoundWriter writer)
        {
            CommPacketHeader header = CreateHeader();
            header.Write(writer);
            return header;
        }
    }
}
