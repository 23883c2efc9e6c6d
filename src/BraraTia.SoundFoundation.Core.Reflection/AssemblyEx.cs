using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Core.Reflection
{
    /// <summary>
    /// AssemblyEx
    /// </summary>
    public static class AssemblyEx
    {
        public static string GetTitle(Assembly assembly) { throw new NotImplementedException(); }
        public static string GetCopyright(Assembly assembly) { throw new NotImplementedException(); }
    }
}
