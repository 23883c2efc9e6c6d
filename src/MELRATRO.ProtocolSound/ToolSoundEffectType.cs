using System;
using System.Collections.Generic;
using System.IO;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// ToolSoundEffectType
    /// </summary>
    public enum ToolSoundEffectType
    {
        None,
        ReverbHi,
        ReverbStd,
        Chorus,
        Delay,
        MultiChannelReverb,
        MultiChannelChorus,
        MultiChannelDelay,
    }
}
