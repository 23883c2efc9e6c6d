using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Func
{
    /// <summary>
    /// FuncPacket
    /// </summary>
    public abstract class FuncPacket : CommPacket
    {
        public static FuncPacket Create(CommPacketHeader header) { throw new NotImplementedException(); }
    }
}
