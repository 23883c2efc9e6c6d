using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>
    /// DocumentService
    /// </summary>
    public class DocumentService
    {
        public DocumentService(IDocumentServiceTraits traits) { }
    }
}
