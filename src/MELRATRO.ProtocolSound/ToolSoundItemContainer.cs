/*
 * Reads and writes the 12-byte header that precedes a run of equal-size items, as three unsigned
 * 32-bit values: data offset, item count, item size.
 */
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// 同じサイズの項目を並べたデータの先頭(12 バイト: データまでのオフセット、項目数、項目サイズ)です。
    /// </summary>
    public struct ToolSoundItemContainer
    {
        /// <summary>
        /// 書き込まれるバイト数
        /// </summary>
        public const int Size = 12;

        public uint offsetForData;
        public uint itemCount;
        /// <summary>
        /// With itemCount, this gives the data length; for example, 3 items of size 56 take 168
        /// bytes.
        /// </summary>
        public uint itemSize;

        /// <summary>
        /// 書き込みます。
        /// </summary>
        public void Write(ProtocolSoundWriter writer)
        {
            writer.Write(offsetForData);
            writer.Write(itemCount);
            writer.Write(itemSize);
        }

        /// <summary>
        /// 読み込みます。
        /// </summary>
        public void Read(ProtocolSoundReader reader)
        {
            // Fields are read in the order Write emits them, so a written header reads back
            // unchanged.
            offsetForData = reader.ReadUInt32();
            itemCount = reader.ReadUInt32();
            itemSize = reader.ReadUInt32();
        }
    }
}
