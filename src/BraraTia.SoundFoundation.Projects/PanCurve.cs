using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// PanCurve
    /// </summary>
    public enum PanCurve
    {
        SQRT,
        SQRT_0dB,
        SQRT_0dB_CLAMP,
        SINCOS,
        SINCOS_0dB,
        SINCOS_0dB_CLAMP,
        LINEAR,
        LINEAR_0dB,
        LINEAR_0dB_CLAMP,
    }
}
