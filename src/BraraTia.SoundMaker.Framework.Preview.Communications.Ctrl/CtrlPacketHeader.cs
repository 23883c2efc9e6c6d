using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Ctrl
{
    /// <summary>
    /// CtrlPacketHeader
    /// </summary>
    public class CtrlPacketHeader : CommPacketHeader
    {
        public CtrlPacketHeader(ProtocolSoundReader reader) : base(reader) { }
    }
}
