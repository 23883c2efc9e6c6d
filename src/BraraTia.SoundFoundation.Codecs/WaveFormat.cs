using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// WaveFormat
    /// </summary>
    public class WaveFormat
    {
        public int BitsPerSample { get; set; }
        public int ChannelCount { get; set; }
        public string Encoding { get; set; }
        public bool HasLoop { get; set; }
        public bool IsLittleEndian { get; set; }
        public bool IsSigned { get; set; }
        public int OriginalLoopStartFrame { get; set; }
        public int OriginalLoopEndFrame { get; set; }
        public int LoopStartFrame { get; set; }
        public int LoopEndFrame { get; set; }
        public int SamplingRate { get; set; }
    }
}
