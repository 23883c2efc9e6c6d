using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// ProtocolSoundWriter
    /// </summary>
    public class ProtocolSoundWriter
    {
        public ProtocolSoundWriter(Stream stream) { }
        public void Write(uint value) { throw new NotImplementedException(); }
        public void Flush() { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
    }
}
