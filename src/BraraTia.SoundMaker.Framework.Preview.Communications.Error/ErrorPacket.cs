using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Error
{
    /// <summary>
    /// ErrorPacket
    /// </summary>
    public abstract class ErrorPacket : CommPacket
    {
        public static ErrorPacket Create(CommPacketHeader header, ToolPacket packet) { throw new NotImplementedException(); }
    }
}
