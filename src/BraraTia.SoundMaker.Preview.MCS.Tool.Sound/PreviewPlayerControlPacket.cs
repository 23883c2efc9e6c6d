/*
 * Shared base for the play, pause and stop packets; each subclass supplies only its packet type.
 * This class stores the player index, reports a four-byte payload and writes the index after the
 * base output. It sends only while CommManager reports a connection.
 */
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;

namespace BraraTia.SoundMaker.Preview.MCS.Tool.Sound
{
    /// <summary>
    /// ビューワのプレビュープレイヤ 1 つを操作するパケットの基底です(ペイロードはプレイヤ番号 u32)。
    /// </summary>
    public abstract class PreviewPlayerControlPacket : ToolSoundPacket
    {
        private readonly uint _previewPlayerIndex;

        protected PreviewPlayerControlPacket(uint previewPlayerIndex)
        {
            _previewPlayerIndex = previewPlayerIndex;
        }

        public override ushort Size
        {
            // Four bytes: the single uint player index that Write appends.
            get { return 4; }
        }

        /// <summary>
        /// 接続中ならパケットを送ります。
        /// </summary>
        protected static void Send(PreviewPlayerControlPacket packet)
        {
            if (!CommManager.Instance.IsConnected)
            {
                return;
            }
            ToolPacket.SendPacket(packet);
        }

        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
        }

        public override CommPacketHeader Write(ProtocolSoundWriter writer)
        {
            // The base Write output comes first and its returned header is passed back unchanged;
            // the index follows as four big-endian bytes.
            CommPacketHeader header = base.Write(writer);
            writer.Write(_previewPlayerIndex);
            return header;
        }
    }
}
