using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// Sound
    /// </summary>
    public class Sound : Component
    {
        public string Name { get; set; }
        public int Volume { get; set; }
        public void UpdateWaveFile() { throw new NotImplementedException(); }
    }
}
