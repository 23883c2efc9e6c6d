using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// BankDocumentWriterCafe
    /// </summary>
    public class BankDocumentWriterCafe
    {
        public BankDocumentWriterCafe() { }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
    }
}
