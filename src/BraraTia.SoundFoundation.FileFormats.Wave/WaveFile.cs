using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    /// <summary>
    /// WaveFile
    /// </summary>
    public class WaveFile
    {
        public bool IsLoop { get; set; }
        public long LoopStartFrame { get; set; }
        public long LoopEndFrame { get; set; }
        public long FrameCount { get; set; }
        public int SampleBit { get; set; }
        public int ChannelCount { get; set; }
        public int SampleRate { get; set; }
    }
}
