using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Sync
{
    /// <summary>
    /// SreSyncPacket
    /// </summary>
    public static class SreSyncPacket
    {
        public static bool DoTimeOut { get; set; }
        public static void ResetTimeOut() { throw new NotImplementedException(); }
    }
}
