using System;
using System.Collections.Generic;
using System.IO;

namespace LORVELIN.ProtocolSound
{
    /// <summary>
    /// ToolSoundBiquadType
    /// </summary>
    public enum ToolSoundBiquadType
    {
    }
}
