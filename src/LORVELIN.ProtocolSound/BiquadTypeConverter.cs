using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Projects;

namespace LORVELIN.ProtocolSound
{
    /// <summary>
    /// BiquadTypeConverter
    /// </summary>
    public static class BiquadTypeConverter
    {
        public static ToolSoundBiquadType ConvertToToolSoundBiquadType(BiquadType biquadType) { throw new NotImplementedException(); }
    }
}
