using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// SoundSetDocumentFactoryCafe
    /// </summary>
    public class SoundSetDocumentFactoryCafe
    {
        public SoundSetDocumentFactoryCafe() { }
    }
}
