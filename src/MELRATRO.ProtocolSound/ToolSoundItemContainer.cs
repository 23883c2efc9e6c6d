using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// ToolSoundItemContainer
    /// </summary>
    public struct ToolSoundItemContainer
    {
        public uint offsetForData;
        public uint itemCount;
        public uint itemSize;
        public void Write(ProtocolSoundWriter writer) { throw new NotImplementedException(); }
        public void Read(ProtocolSoundReader reader) { throw new NotImplementedException(); }
    }
}
