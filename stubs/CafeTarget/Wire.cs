// Cafe 開発機(HostIO / サウンドビューワ)の代替: パケットのビッグエンディアン読み書き。
using System;
using System.IO;
using System.Text;

namespace CafeTarget
{
    /// <summary>
    /// パケットのヘッダー(u32 種類、u32 サイズ)とビッグエンディアンの値を読み書きします。
    /// </summary>
    public static class Wire
    {
        /// <summary>
        /// 指定バイト数を読みます(接続が閉じたら EndOfStreamException)。
        /// </summary>
        public static byte[] ReadBytes(Stream stream, int count)
        {
            var bytes = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(bytes, offset, count - offset);
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }
                offset += read;
            }
            return bytes;
        }

        /// <summary>
        /// バイト列の offset から u32 を取り出します。
        /// </summary>
        public static uint U32(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        /// <summary>
        /// バイト列の offset から int を取り出します。
        /// </summary>
        public static int I32(byte[] data, int offset)
        {
            return (int)U32(data, offset);
        }

        /// <summary>
        /// バイト列の offset から float を取り出します。
        /// </summary>
        public static float F32(byte[] data, int offset)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(I32(data, offset)), 0);
        }

        /// <summary>
        /// バイト列の offset からの UTF-8 文字列です。
        /// </summary>
        public static string Text(byte[] data, int offset)
        {
            return Encoding.UTF8.GetString(data, offset, data.Length - offset);
        }

        /// <summary>
        /// u32 を書きます。
        /// </summary>
        public static void Put(Stream stream, uint value)
        {
            stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        /// <summary>
        /// int を書きます。
        /// </summary>
        public static void Put(Stream stream, int value)
        {
            Put(stream, (uint)value);
        }
    }
}
