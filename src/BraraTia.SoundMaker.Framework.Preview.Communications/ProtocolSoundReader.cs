/*
 * Reads big-endian protocol values from a stream. ReadBytes blocks until the requested count has
 * arrived. ReadUInt32 assembles four of those bytes high byte first, and ReadInt32 and ReadSingle
 * reinterpret the same 32 bits. BaseStream looks through an MCSStream wrapper to the stream
 * beneath it.
 */
using System;
using System.IO;
using BraraTia.Cafe.Preview.MCS;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// プロトコルをビッグエンディアンで読み込みます。
    /// </summary>
    public class ProtocolSoundReader
    {
        private readonly Stream _stream;

        /// <summary>
        /// ストリームから読み込むリーダーを作成します。
        /// </summary>
        public ProtocolSoundReader(Stream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// 元のストリームです。MCSStream に包まれている場合は中のストリーム(NetworkStream)を返します。
        /// </summary>
        public Stream BaseStream
        {
            get
            {
                MCSStream mcsStream = _stream as MCSStream;
                return mcsStream != null ? mcsStream.BaseStream : _stream;
            }
        }

        /// <summary>
        /// 指定バイト数を読み込みます。揃うまで待ち、途中で終われば EndOfStreamException です。
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            int offset = 0;
            // Stream.Read may return fewer bytes than asked for, so the loop repeats until all
            // count bytes are in; a count of 0 returns an empty array without reading.
            while (offset < count)
            {
                int read = _stream.Read(bytes, offset, count - offset);
                // A return of 0 means the other end closed, so a partially read value is never
                // returned.
                if (read <= 0)
                {
                    throw new EndOfStreamException("接続が閉じられました。");
                }
                offset += read;
            }
            return bytes;
        }

        /// <summary>
        /// 符号なし 32 ビット整数を読み込みます。
        /// </summary>
        public uint ReadUInt32()
        {
            byte[] b = ReadBytes(4);
            // Example: bytes 00 00 01 02 give 258.
            return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }

        /// <summary>
        /// 32 ビット整数を読み込みます。
        /// </summary>
        public int ReadInt32()
        {
            return (int)ReadUInt32();
        }

        /// <summary>
        /// 単精度浮動小数を読み込みます。
        /// </summary>
        public float ReadSingle()
        {
            // GetBytes and ToSingle use the same machine byte order, so the 32 bits pass through
            // unchanged; the wire order was already handled by ReadUInt32.
            return BitConverter.ToSingle(BitConverter.GetBytes(ReadInt32()), 0);
        }

        /// <summary>
        /// ストリームを閉じます。
        /// </summary>
        public void Close()
        {
            _stream.Close();
        }
    }
}
