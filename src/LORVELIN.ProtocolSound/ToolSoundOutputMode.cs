using System;
using System.Collections.Generic;
using System.IO;

namespace LORVELIN.ProtocolSound
{
    /// <summary>
    /// ToolSoundOutputMode
    /// </summary>
    public enum ToolSoundOutputMode
    {
    }
}
