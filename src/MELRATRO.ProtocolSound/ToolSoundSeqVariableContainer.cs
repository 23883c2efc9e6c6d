/*
 * Holds a header and sixteen 32-bit sequence variables, and reads or writes them as one fixed
 * 76-byte block: the 12-byte header first, then the variables in index order.
 */
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// シーケンス変数コンテナ(76 バイト: 見出し 12 バイト + 変数 16 個の Int32)です。
    /// </summary>
    public class ToolSoundSeqVariableContainer
    {
        /// <summary>
        /// 変数の数
        /// </summary>
        public const int VariableCount = 16;

        /// <summary>
        /// 書き込まれるバイト数
        /// </summary>
        public const int Size = ToolSoundSeqVariableContainerHeader.Size + VariableCount * 4;

        public ToolSoundSeqVariableContainerHeader header;
        /// <summary>
        /// The array starts at full length so Read can fill it by index; Write emits every element
        /// it holds, so assigning an array of another length makes the output differ from Size.
        /// </summary>
        public int[] variables = new int[VariableCount];

        /// <summary>
        /// 書き込みます。
        /// </summary>
        public void Write(ProtocolSoundWriter writer)
        {
            header.Write(writer);
            foreach (int value in variables)
            {
                writer.Write(value);
            }
        }

        /// <summary>
        /// 読み込みます。
        /// </summary>
        public void Read(ProtocolSoundReader reader)
        {
            header.Read(reader);
            // Exactly VariableCount values are read, whatever the header contains.
            for (int i = 0; i < VariableCount; i++)
            {
                variables[i] = reader.ReadInt32();
            }
        }
    }
}
