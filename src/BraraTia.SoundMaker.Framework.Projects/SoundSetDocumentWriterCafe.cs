using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// SoundSetDocumentWriterCafe
    /// </summary>
    public class SoundSetDocumentWriterCafe
    {
        public SoundSetDocumentWriterCafe() { }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
    }
}
