using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Core.IO
{
    /// <summary>
    /// PathUtility
    /// </summary>
    public static class PathUtility
    {
        public static string GetFullPath(string path) { throw new NotImplementedException(); }
    }
}
