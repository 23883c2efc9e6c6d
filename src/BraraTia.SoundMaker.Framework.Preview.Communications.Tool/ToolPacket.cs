using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Tool
{
    /// <summary>
    /// ToolPacket
    /// </summary>
    public abstract class ToolPacket : CommPacket
    {
        public virtual bool Compress(ToolPacket nextPacket) { throw new NotImplementedException(); }
        public static void SendPacket(ToolPacket packet) { throw new NotImplementedException(); }
    }
}
