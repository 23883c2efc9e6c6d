using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Tool
{
    /// <summary>
    /// ResetPacket
    /// </summary>
    public class ResetPacket
    {
        public static void Send() { throw new NotImplementedException(); }
    }
}
