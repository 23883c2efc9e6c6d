using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// ConnectionChangedEventArgs
    /// </summary>
    public class ConnectionChangedEventArgs : EventArgs
    {
        public ConnectionState State { get; set; }
    }
}
