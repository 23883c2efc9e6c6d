using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Sync
{
    /// <summary>
    /// SyncPacket
    /// </summary>
    public abstract class SyncPacket : CommPacket
    {
        public static List<SyncPacketFactory> Factories { get; set; }
        public static SyncPacket Create(CommPacketHeader header) { throw new NotImplementedException(); }
    }
}
