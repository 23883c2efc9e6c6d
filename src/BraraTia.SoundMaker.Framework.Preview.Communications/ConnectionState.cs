using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// ConnectionState
    /// </summary>
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
    }
}
