using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// WaveStream
    /// </summary>
    public class WaveStream : IDisposable
    {
        public WaveStream(WaveFormat format, Stream dataStream) { }
        public void Dispose() { throw new NotImplementedException(); }
    }
}
