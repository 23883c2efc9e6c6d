using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// WaveEncoder
    /// </summary>
    public class WaveEncoder
    {
        public CodecOutput[] Run(WaveStream stream) { throw new NotImplementedException(); }
    }
}
