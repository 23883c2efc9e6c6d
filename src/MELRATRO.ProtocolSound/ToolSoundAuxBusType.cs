using System;
using System.Collections.Generic;
using System.IO;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// ToolSoundAuxBusType
    /// </summary>
    public enum ToolSoundAuxBusType
    {
    }
}
