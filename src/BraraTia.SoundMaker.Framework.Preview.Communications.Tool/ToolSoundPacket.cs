using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Tool
{
    /// <summary>
    /// ToolSoundPacket
    /// </summary>
    public abstract class ToolSoundPacket : ToolPacket
    {
    }
}
