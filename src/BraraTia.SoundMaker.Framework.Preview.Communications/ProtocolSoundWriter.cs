/*
 * Writes big-endian protocol values straight to the stream without buffering, matching
 * ProtocolSoundReader; the int and float overloads reduce to the uint overload, which emits four
 * bytes high byte first.
 */
using System;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// プロトコルをビッグエンディアンで書き込みます。バッファせずにそのままストリームへ書きます。
    /// </summary>
    public class ProtocolSoundWriter
    {
        private readonly Stream _stream;

        /// <summary>
        /// ストリームへ書き込むライターを作成します。
        /// </summary>
        public ProtocolSoundWriter(Stream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// 符号なし 32 ビット整数を書き込みます。
        /// </summary>
        public void Write(uint value)
        {
            // Example: 258 becomes 00 00 01 02; each byte cast keeps the low eight bits of the
            // shifted value.
            Write(new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
        }

        /// <summary>
        /// 32 ビット整数を書き込みます。
        /// </summary>
        public void Write(int value)
        {
            Write((uint)value);
        }

        /// <summary>
        /// 単精度浮動小数を書き込みます。
        /// </summary>
        public void Write(float value)
        {
            // Reinterprets the float's bits as an int through BitConverter, so the value travels
            // as its exact IEEE 754 pattern rather than being rounded.
            Write(BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
        }

        /// <summary>
        /// バイト列をそのまま書き込みます。
        /// </summary>
        public void Write(byte[] bytes)
        {
            _stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// ストリームをフラッシュします。
        /// </summary>
        public void Flush()
        {
            _stream.Flush();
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
