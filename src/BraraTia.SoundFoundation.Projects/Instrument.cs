using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// Instrument
    /// </summary>
    public class Instrument
    {
        public int ProgramNo { get; set; }
    }
}
