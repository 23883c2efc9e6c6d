/*
 * A BinaryReader whose ReadUInt16 and ReadUInt32 decode big-endian values; no other read method is
 * overridden here. Instances come only from Create, because the constructor is private.
 */
using System;
using System.IO;

namespace BraraTia.SoundFoundation.Core.IO
{
    /// <summary>
    /// ビッグエンディアンで数値を読むバイナリリーダーです。
    /// </summary>
    public class BigEndianBinaryReader : BinaryReader
    {
        private BigEndianBinaryReader(Stream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// ストリームを読むリーダーを作成します。
        /// </summary>
        public static BigEndianBinaryReader Create(Stream stream)
        {
            return new BigEndianBinaryReader(stream);
        }

        /// <summary>
        /// ビッグエンディアンの 16 ビット値を読みます。
        /// </summary>
        public override ushort ReadUInt16()
        {
            var bytes = ReadExactly(2);
            // The first byte is the high byte: bytes 12 34 give 0x1234.
            return (ushort)((bytes[0] << 8) | bytes[1]);
        }

        /// <summary>
        /// ビッグエンディアンの 32 ビット値を読みます。
        /// </summary>
        public override uint ReadUInt32()
        {
            var bytes = ReadExactly(4);
            return (uint)((bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3]);
        }

        private byte[] ReadExactly(int count)
        {
            var bytes = ReadBytes(count);
            // ReadBytes returns fewer bytes at the end of the stream instead of throwing, so a
            // short result is turned into EndOfStreamException here.
            if (bytes.Length != count)
            {
                throw new EndOfStreamException();
            }
            return bytes;
        }
    }
}
