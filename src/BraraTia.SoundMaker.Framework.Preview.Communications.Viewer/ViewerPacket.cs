using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Viewer
{
    /// <summary>
    /// ViewerPacket
    /// </summary>
    public abstract class ViewerPacket : CommPacket
    {
        public static ViewerPacket Create(CommPacketHeader header) { throw new NotImplementedException(); }
    }
}
