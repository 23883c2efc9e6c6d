using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace LORVELIN.ProtocolSound
{
    /// <summary>
    /// ToolSoundOutputModeParameters
    /// </summary>
    public struct ToolSoundOutputModeParameters
    {
        public ToolSoundOutputMode mainOutputMode;
        public ToolSoundOutputMode drcOutputMode;
        public void Write(ProtocolSoundWriter writer) { throw new NotImplementedException(); }
    }
}
