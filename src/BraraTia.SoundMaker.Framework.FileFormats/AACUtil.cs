using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.FileFormats
{
    /// <summary>
    /// AACUtil
    /// </summary>
    public static class AACUtil
    {
        public static bool IsAACFile(string filePath) { throw new NotImplementedException(); }
    }
}
