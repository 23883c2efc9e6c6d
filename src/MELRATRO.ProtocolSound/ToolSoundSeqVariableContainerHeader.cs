using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Preview;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// ToolSoundSeqVariableContainerHeader
    /// </summary>
    public struct ToolSoundSeqVariableContainerHeader
    {
        public SeqVariableType variableType;
        public uint previewPlayerIndex;
        public uint trackNo;
        public void Write(ProtocolSoundWriter writer) { throw new NotImplementedException(); }
    }
}
