/*
 * Read-only pair of a channel name and the local TCP port mapped to it; HostIOCafe stores these in
 * its lookup table.
 */
namespace Cyletec.Alto.Foundation.Communications
{
    public class HostIOCafeChannelInfo
    {
        private readonly string name;
        private readonly int port;

        public HostIOCafeChannelInfo( string name , int port )
        {
            this.name = name;
            this.port = port;
        }

        public string Name
        {
            get { return this.name; }
        }

        public int Port
        {
            get { return this.port; }
        }
    }
}
