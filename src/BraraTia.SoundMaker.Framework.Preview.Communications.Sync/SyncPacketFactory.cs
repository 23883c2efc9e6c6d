using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Sync
{
    /// <summary>
    /// SyncPacketFactory
    /// </summary>
    public class SyncPacketFactory
    {
        public SyncPacketFactory() { }
    }
}
