using System;
using System.Collections.Generic;
using System.IO;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// ToolSoundFusedMode
    /// </summary>
    public enum ToolSoundFusedMode
    {
        Type1,
        Type2,
        Type3,
        Type4,
        Type5,
        Type6,
    }
}
