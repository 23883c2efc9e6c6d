using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// SoundSetDocumentReaderCafe
    /// </summary>
    public class SoundSetDocumentReaderCafe
    {
        public SoundSetDocumentReaderCafe(SoundSetComponentFactoryCafe componentFactory) { }
    }
}
