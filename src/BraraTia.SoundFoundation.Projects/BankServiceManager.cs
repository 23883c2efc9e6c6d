using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// BankServiceManager
    /// </summary>
    public class BankServiceManager
    {
        public BankServiceManager(DocumentService documentService, SoundIntermediateOutputTraits traits) { }
        public BankServiceReference OpenItem(string filePath) { throw new NotImplementedException(); }
    }
}
