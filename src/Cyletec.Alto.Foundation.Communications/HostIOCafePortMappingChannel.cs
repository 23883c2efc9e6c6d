using System;
using System.Collections.Generic;
using System.IO;

namespace Cyletec.Alto.Foundation.Communications
{
    /// <summary>
    /// HostIOCafePortMappingChannel
    /// </summary>
    public class HostIOCafePortMappingChannel
    {
        public HostIOCafePortMappingChannel() { }
        public event EventHandler<HostIOCafeChannelEventArgs> ChannelOpend;
        public event EventHandler<HostIOCafeChannelEventArgs> ChannelClosed;
        public bool IsOpened { get; set; }
        public void Open() { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
    }
}
