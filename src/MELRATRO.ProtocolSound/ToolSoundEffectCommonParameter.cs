using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// ToolSoundEffectCommonParameter
    /// </summary>
    public struct ToolSoundEffectCommonParameter
    {
        public ToolSoundAuxBusType busType;
        public uint effectIndex;
        public ToolSoundEffectType effectType;
        public void Write(ProtocolSoundWriter writer) { throw new NotImplementedException(); }
    }
}
