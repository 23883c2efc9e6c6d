using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// BraraTiaWaveEncoderFactory
    /// </summary>
    public class BraraTiaWaveEncoderFactory
    {
        public static BraraTiaWaveEncoderFactory Instance { get; set; }
        public WaveEncoder Create(string encoding) { throw new NotImplementedException(); }
    }
}
