using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// BiquadType
    /// </summary>
    public enum BiquadType
    {
        None,
    }
}
