using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Tool
{
    /// <summary>
    /// VersionPacket
    /// </summary>
    public class VersionPacket
    {
        public static void Send() { throw new NotImplementedException(); }
    }
}
