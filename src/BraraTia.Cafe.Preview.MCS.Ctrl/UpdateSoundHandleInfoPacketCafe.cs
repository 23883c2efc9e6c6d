using System;
using BraraTia.SoundMaker.Framework.Preview.Communications.Ctrl;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace BraraTia.Cafe.Preview.MCS.Ctrl
{
    /// <summary>
    /// UpdateSoundHandleInfoPacketCafe
    /// </summary>
    public class UpdateSoundHandleInfoPacketCafe : CtrlPacket
    {
        public UpdateSoundHandleInfoPacketCafe() { }
        public override ushort PacketType { get { throw new NotImplementedException(); } }
        public override void Read(ProtocolSoundReader reader, CommPacketHeader header) { throw new NotImplementedException(); }
    }
}
