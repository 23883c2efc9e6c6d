using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// SoundProjectDocumentReaderCafe
    /// </summary>
    public class SoundProjectDocumentReaderCafe
    {
        public SoundProjectDocumentReaderCafe() { }
    }
}
