/*
 * Announces the tool's protocol version as one u32 after an 8-byte header, sent through the shared
 * tool connection.
 */
namespace BraraTia.SoundMaker.Framework.Preview.Communications.Tool
{
    /// <summary>
    /// 接続直後にツールのプロトコルバージョン(u32)を知らせるパケットです。
    /// </summary>
    public class VersionPacket : ToolPacket
    {
        /// <summary>
        /// プロトコルバージョン
        /// </summary>
        public const uint Version = 0x00010000;

        public override ushort PacketType
        {
            get { return 0x0101; }
        }

        public override ushort Size
        {
            // This must equal the four bytes Write adds after the header, because the header
            // passes this size to the reader.
            get { return 4; }
        }

        /// <summary>
        /// 送信します(接続処理中に呼ばれるので接続状態は見ません)。
        /// </summary>
        public static void Send()
        {
            SendPacket(new VersionPacket());
        }

        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
        }

        public override CommPacketHeader Write(ProtocolSoundWriter writer)
        {
            // Base Write emits the header with type 0x0101 and size 4 before the version word.
            CommPacketHeader header = base.Write(writer);
            writer.Write(Version);
            return header;
        }
    }
}
