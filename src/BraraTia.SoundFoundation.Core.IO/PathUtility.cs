/*
 * Converts backslashes to the platform's separator, then resolves the path to an absolute one,
 * with relative paths resolved against the current directory.
 */
using System.IO;

namespace BraraTia.SoundFoundation.Core.IO
{
    /// <summary>
    /// パスに関するユーティリティです。
    /// </summary>
    public static class PathUtility
    {
        /// <summary>
        /// 区切り文字を揃えた絶対パスを取得します。
        /// </summary>
        public static string GetFullPath(string path)
        {
            return Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
        }
    }
}
