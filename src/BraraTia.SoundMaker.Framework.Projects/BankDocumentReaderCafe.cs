using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// BankDocumentReaderCafe
    /// </summary>
    public class BankDocumentReaderCafe
    {
        public BankDocumentReaderCafe() { }
    }
}
