/*
 * Reads only the first eight bytes, so a file shorter than that is reported as not AAC.
 */
using System.IO;

namespace BraraTia.SoundMaker.Framework.FileFormats
{
    /// <summary>
    /// AAC ファイルの判定をします。
    /// </summary>
    public static class AACUtil
    {
        /// <summary>
        /// AAC ファイル（ADTS の同期ワードで始まるか、MP4 の ftyp を持つ）かどうかを調べます。ファイルがなければ false を返します。
        /// </summary>
        public static bool IsAACFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }

            var header = new byte[8];
            using (var stream = File.OpenRead(filePath))
            {
                if (stream.Read(header, 0, header.Length) < header.Length)
                {
                    return false;
                }
            }

            // Masking with 0xF6 requires the 12-bit ADTS sync and layer 00 but ignores the ID and
            // protection bits. For example, 0xFF 0xF1 gives 0xF0 and matches, while 0xFF 0xFB
            // gives 0xF2 and does not.
            var isAdts = header[0] == 0xFF && (header[1] & 0xF6) == 0xF0;
            var isMp4 = header[4] == 'f' && header[5] == 't' && header[6] == 'y' && header[7] == 'p';
            return isAdts || isMp4;
        }
    }
}
