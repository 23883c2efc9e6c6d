using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// ProtocolSoundReader
    /// </summary>
    public class ProtocolSoundReader
    {
        public ProtocolSoundReader(Stream stream) { }
        public Stream BaseStream { get; set; }
        public byte[] ReadBytes(int count) { throw new NotImplementedException(); }
        public int ReadInt32() { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
    }
}
