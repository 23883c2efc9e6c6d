using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>
    /// DocumentServiceTraits
    /// </summary>
    public class DocumentServiceTraits : IDocumentServiceTraits
    {
        public DocumentServiceTraits() { }
        public IList<object> DocumentFactorys { get; set; }
        public IList<object> DocumentReaders { get; set; }
        public IList<object> DocumentWriters { get; set; }
    }
}
