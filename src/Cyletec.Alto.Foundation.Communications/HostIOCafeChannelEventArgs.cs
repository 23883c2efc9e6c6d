/*
 * Event data that carries the HostIOCafeChannelInfo of a channel reported as opened or closed by
 * the port-mapping channel.
 */
using System;

namespace Cyletec.Alto.Foundation.Communications
{
    public class HostIOCafeChannelEventArgs : EventArgs
    {
        private HostIOCafeChannelInfo channelInfo;

        public HostIOCafeChannelEventArgs( HostIOCafeChannelInfo channelInfo )
        {
            this.channelInfo = channelInfo;
        }

        public HostIOCafeChannelInfo ChannelInfo
        {
            get { return this.channelInfo; }
        }
    }
}
