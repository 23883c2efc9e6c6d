using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Sync
{
    /// <summary>
    /// SyncPacketHeader
    /// </summary>
    public class SyncPacketHeader : CommPacketHeader
    {
        public SyncPacketHeader(ProtocolSoundReader reader) : base(reader) { }
    }
}
