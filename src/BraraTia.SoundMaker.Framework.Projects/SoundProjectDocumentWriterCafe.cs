using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// SoundProjectDocumentWriterCafe
    /// </summary>
    public class SoundProjectDocumentWriterCafe
    {
        public SoundProjectDocumentWriterCafe() { }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
    }
}
