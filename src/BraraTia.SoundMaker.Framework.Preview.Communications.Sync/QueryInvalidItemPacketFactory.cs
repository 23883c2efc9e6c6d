using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Sync
{
    /// <summary>
    /// QueryInvalidItemPacketFactory
    /// </summary>
    public class QueryInvalidItemPacketFactory : SyncPacketFactory
    {
        public QueryInvalidItemPacketFactory() { }
    }
}
