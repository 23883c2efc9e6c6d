/*
 * Reads the reply to a sequence-variable request into a shared static collection, then sets the
 * static Received flag to true once the payload is consumed.
 */
using NW4R = MELRATRO;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Viewer; 

namespace BraraTia.SoundMaker.Preview.MCS.Viewer
{
    class GetSeqVariablesPacket : ViewerPacket
    {
        private static SeqVariableContainerCollectionCafe _variableSets = null;
        public static SeqVariableContainerCollectionCafe Target
        {
            set { _variableSets = value; }
            get { return _variableSets; }
        }

        private static bool _received            = true;
        public  static bool Received
        {
            set { _received = value; }
            get { return _received; }
        }


        public override ushort PacketType
        {
            get { return 0x0351; }
        }

        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
            if ( _variableSets == null )
            {
                // With no Target set, the whole payload of header.Size bytes is skipped, so the
                // stream stays aligned for the next packet.
                reader.ReadBytes((int)(header.Size));
                _received = true;
                return;
            }

            NW4R.ProtocolSound.ToolSoundItemContainer container = new NW4R.ProtocolSound.ToolSoundItemContainer();
            // This leading container is read only to move past it; its contents are not kept.
            container.Read(reader);

            // Entries are filled in collection order, so Target must match the payload's count and
            // order.
            for ( int i = 0; i < _variableSets.Count; i++ )
            {
                _variableSets[i].Read(reader);
            }
            _received = true;
        }
    }
}
