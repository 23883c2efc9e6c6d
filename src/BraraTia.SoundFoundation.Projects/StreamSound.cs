using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// StreamSound
    /// </summary>
    public class StreamSound : Sound
    {
        public float Pitch { get; set; }
        public PanMode PanMode { get; set; }
        public PanCurve PanCurve { get; set; }
    }
}
