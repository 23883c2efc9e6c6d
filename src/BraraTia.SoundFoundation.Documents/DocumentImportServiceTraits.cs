using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>
    /// DocumentImportServiceTraits
    /// </summary>
    public class DocumentImportServiceTraits
    {
        public DocumentImportServiceTraits() { }
    }
}
