/*
 * Handles the reply to an effect-parameter change: Read consumes one 32-bit value and sets the
 * shared static Received flag to true.
 */
using NW4R = MELRATRO;
using System.Windows.Forms;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Viewer;

namespace BraraTia.SoundMaker.Preview.MCS.Viewer
{
    public class SetEffectParametersPacket : ViewerPacket
    {
        private static bool _received = true;
        public  static bool Received
        {
            set { _received = value; }
            get { return _received; }
        }

        public override ushort PacketType
        {
            get { return 0x0348; }
        }

        public override void Read( ProtocolSoundReader reader, CommPacketHeader header )
        {
            // The value is discarded; reading it only advances the stream past the payload.
            reader.ReadInt32();
            _received = true;
        }
    }
}
