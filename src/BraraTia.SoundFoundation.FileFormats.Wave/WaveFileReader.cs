using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    /// <summary>
    /// WaveFileReader
    /// </summary>
    public class WaveFileReader : IDisposable
    {
        public static WaveFileReader CreateInstance(string filePath) { throw new NotImplementedException(); }
        public WaveFile Open(string filePath) { throw new NotImplementedException(); }
        public Stream OpenDataStream() { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }
    }
}
