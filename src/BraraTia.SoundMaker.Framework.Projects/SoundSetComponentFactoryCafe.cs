using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// SoundSetComponentFactoryCafe
    /// </summary>
    public class SoundSetComponentFactoryCafe
    {
        public SoundSetComponentFactoryCafe() { }
    }
}
