/*
 * Builds and sends the packet that sets which sound label a viewer preview player uses. The label
 * is encoded to UTF-8 once, in the constructor, and Size is derived from those bytes. Write emits
 * the player index followed by the raw label bytes, with no length prefix or terminator.
 */
using System.Text;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;

namespace BraraTia.SoundMaker.Preview.MCS.Tool.Sound
{
    /// <summary>
    /// ビューワのプレビュープレイヤに再生するサウンドのラベルを設定するパケットです。
    /// ペイロードはプレイヤ番号 u32 と、残りすべてがラベル(UTF-8、空ならサウンドなし)です。
    /// </summary>
    public class SetSoundLabelPacket : ToolSoundPacket
    {
        private readonly uint _previewPlayerIndex;
        private readonly byte[] _label;

        public SetSoundLabelPacket(uint previewPlayerIndex, string label)
        {
            _previewPlayerIndex = previewPlayerIndex;
            // A null label is encoded as an empty one.
            _label = Encoding.UTF8.GetBytes(label ?? string.Empty);
        }

        public override ushort PacketType
        {
            get { return 0x0333; }
        }

        public override ushort Size
        {
            // Counts bytes, not characters: "SE_A" gives 8, while a single kana character gives 7,
            // because UTF-8 uses three bytes for it.
            get { return (ushort)(4 + _label.Length); }
        }

        /// <summary>
        /// 接続中なら送信します。
        /// </summary>
        public static void Send(uint previewPlayerIndex, string label)
        {
            // Returns before any packet is built while not connected.
            if (!CommManager.Instance.IsConnected)
            {
                return;
            }
            ToolPacket.SendPacket(new SetSoundLabelPacket(previewPlayerIndex, label));
        }

        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
        }

        public override CommPacketHeader Write(ProtocolSoundWriter writer)
        {
            CommPacketHeader header = base.Write(writer);
            writer.Write(_previewPlayerIndex);
            writer.Write(_label);
            return header;
        }
    }
}
