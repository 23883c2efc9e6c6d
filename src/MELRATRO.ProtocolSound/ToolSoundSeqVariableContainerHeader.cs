/*
 * Reads and writes the sequence-variable container header as three unsigned 32-bit values:
 * variable type, preview player index, and track number.
 */
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Preview;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// シーケンス変数コンテナの見出し(12 バイト: 変数の種類、プレビュープレイヤ番号、トラック番号)です。
    /// </summary>
    public struct ToolSoundSeqVariableContainerHeader
    {
        /// <summary>
        /// 書き込まれるバイト数
        /// </summary>
        public const int Size = 12;

        public SeqVariableType variableType;
        public uint previewPlayerIndex;
        public uint trackNo;

        /// <summary>
        /// 書き込みます。
        /// </summary>
        public void Write(ProtocolSoundWriter writer)
        {
            // The enum goes out as its number and Read casts that number back, so both sides must
            // give SeqVariableType the same values.
            writer.Write((uint)variableType);
            writer.Write(previewPlayerIndex);
            writer.Write(trackNo);
        }

        /// <summary>
        /// 読み込みます。
        /// </summary>
        public void Read(ProtocolSoundReader reader)
        {
            // A number with no named member still casts without error, so the value is not checked
            // here.
            variableType = (SeqVariableType)reader.ReadUInt32();
            previewPlayerIndex = reader.ReadUInt32();
            trackNo = reader.ReadUInt32();
        }
    }
}
