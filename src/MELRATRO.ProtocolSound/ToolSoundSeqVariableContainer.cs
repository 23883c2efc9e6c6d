using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// ToolSoundSeqVariableContainer
    /// </summary>
    public class ToolSoundSeqVariableContainer
    {
        public ToolSoundSeqVariableContainerHeader header;
        public int[] variables;
        public void Write(ProtocolSoundWriter writer) { throw new NotImplementedException(); }
        public void Read(ProtocolSoundReader reader) { throw new NotImplementedException(); }
    }
}
