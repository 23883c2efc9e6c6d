using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// CommConnection
    /// </summary>
    public abstract class CommConnection
    {
        public abstract bool Connect();
        public abstract bool IsConnected { get; }
        public abstract void Disconnect();
        public abstract void Disconnect(int timeout);
        public abstract void SendPacket(CommPacket packet);
    }
}
