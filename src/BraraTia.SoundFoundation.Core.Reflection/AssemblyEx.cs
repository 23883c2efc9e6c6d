using System.Reflection;

namespace BraraTia.SoundFoundation.Core.Reflection
{
    /// <summary>
    /// アセンブリの属性を取得する拡張です。
    /// </summary>
    public static class AssemblyEx
    {
        /// <summary>
        /// アセンブリのタイトルを取得します。
        /// </summary>
        public static string GetTitle(Assembly assembly)
        {
            // GetCustomAttribute gives null when the assembly has no such attribute.
            var attribute = assembly.GetCustomAttribute<AssemblyTitleAttribute>();
            return attribute != null ? attribute.Title : string.Empty;
        }

        /// <summary>
        /// アセンブリの著作権表示を取得します。
        /// </summary>
        public static string GetCopyright(Assembly assembly)
        {
            var attribute = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>();
            return attribute != null ? attribute.Copyright : string.Empty;
        }
    }
}
