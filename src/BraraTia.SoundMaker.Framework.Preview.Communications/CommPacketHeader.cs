using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// CommPacketHeader
    /// </summary>
    public class CommPacketHeader
    {
        public CommPacketHeader(uint packetType, uint size) { }
        public CommPacketHeader(ProtocolSoundReader reader) { }
        public uint PacketType { get; set; }
        public uint Size { get; set; }
        public bool Error { get; set; }
        public void Write(ProtocolSoundWriter writer) { throw new NotImplementedException(); }
    }
}
