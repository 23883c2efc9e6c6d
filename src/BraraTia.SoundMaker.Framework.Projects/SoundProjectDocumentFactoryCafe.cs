using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// SoundProjectDocumentFactoryCafe
    /// </summary>
    public class SoundProjectDocumentFactoryCafe
    {
        public SoundProjectDocumentFactoryCafe() { }
    }
}
