using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// PanMode
    /// </summary>
    public enum PanMode
    {
        DUAL,
        MONO,
    }
}
