// Stand-in: Cafe サウンドランタイムのシーケンスファイルリーダー (BraraTia.SoundRuntime.SeqFileReaderCafe) の代替です。
// LORVELIN_SequenceConverter の代替が作るバイナリシーケンス (README「Sequence formats (text and binary)」) を読みます。

using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// メモリ上のバイナリシーケンスのヘッダとラベル表を読むクラスです。
    /// </summary>
    public class SeqFileReaderCafe : IDisposable
    {
        private readonly IntPtr _file;

        /// <summary>
        /// ファイル先頭のアドレスを指定して初期化します。
        /// </summary>
        public SeqFileReaderCafe(IntPtr seqData)
        {
            if (Marshal.ReadInt32(seqData) != BitConverter.ToInt32(Encoding.ASCII.GetBytes("FSEQ"), 0))
            {
                throw new FormatException("not a binary sequence");
            }
            _file = seqData;
        }

        /// <summary>
        /// ラベルのオフセット (データ開始位置から) を取得します。ラベルがなければ false を返します。
        /// </summary>
        public bool ReadOffsetByLabel(string label, ref uint offset)
        {
            var count = ReadU16(_file, 10);
            var position = 16;
            for (var i = 0; i < count; i++)
            {
                var length = Marshal.ReadByte(_file, position + 4);
                var name = new byte[length];
                Marshal.Copy(_file + position + 5, name, 0, length);
                if (Encoding.ASCII.GetString(name) == label)
                {
                    offset = ReadU32(_file, position);
                    return true;
                }
                position += 5 + length;
            }
            return false;
        }

        /// <summary>
        /// ファイル先頭のアドレスを取得します。
        /// </summary>
        public IntPtr GetFileAddress()
        {
            return _file;
        }

        /// <summary>
        /// コマンド列 (データ) の開始アドレスを取得します。
        /// </summary>
        public IntPtr GetBaseAddress()
        {
            return _file + (int)ReadU32(_file, 12);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// ビッグエンディアンの 16 ビット値を読みます。
        /// </summary>
        internal static ushort ReadU16(IntPtr address, int offset)
        {
            return (ushort)((Marshal.ReadByte(address, offset) << 8) | Marshal.ReadByte(address, offset + 1));
        }

        /// <summary>
        /// ビッグエンディアンの 32 ビット値を読みます。
        /// </summary>
        internal static uint ReadU32(IntPtr address, int offset)
        {
            return ((uint)ReadU16(address, offset) << 16) | ReadU16(address, offset + 2);
        }
    }
}
