using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// AppConfiguration
    /// </summary>
    public abstract class AppConfiguration
    {
        protected AppConfiguration(string platform, string version) { }
        public static bool EnabledAAC { get; set; }
        protected static bool EnabledAACInternal { get; set; }
        protected abstract string RootElementName { get; }
    }
}
