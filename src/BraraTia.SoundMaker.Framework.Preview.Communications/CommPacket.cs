using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// CommPacket
    /// </summary>
    public abstract class CommPacket
    {
        public abstract ushort PacketType { get; }
        public virtual ushort Size { get { throw new NotImplementedException(); } }
        public virtual bool Reply { get { throw new NotImplementedException(); } }
        public abstract void Read(ProtocolSoundReader reader, CommPacketHeader header);
        public virtual CommPacketHeader Write(ProtocolSoundWriter writer) { throw new NotImplementedException(); }
        protected CommPacketHeader CreateHeader() { throw new NotImplementedException(); }
    }
}
