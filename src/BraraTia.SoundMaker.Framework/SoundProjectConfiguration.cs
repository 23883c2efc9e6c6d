using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// SoundProjectConfiguration
    /// </summary>
    public class SoundProjectConfiguration
    {
    }
}
