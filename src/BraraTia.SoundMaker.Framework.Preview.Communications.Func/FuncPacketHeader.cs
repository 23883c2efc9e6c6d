using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Func
{
    /// <summary>
    /// FuncPacketHeader
    /// </summary>
    public class FuncPacketHeader : CommPacketHeader
    {
        public FuncPacketHeader(ProtocolSoundReader reader) : base(reader) { }
    }
}
