/*
 * Maps incoming viewer packet types to packet objects. A type not listed gets a private packet
 * that reads and discards its payload, which keeps the stream aligned on the next header.
 */
using BraraTia.SoundMaker.Preview.MCS.Viewer;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Viewer
{
    /// <summary>
    /// ビューワからツールへ届くパケットの基底です。
    /// </summary>
    public abstract class ViewerPacket : CommPacket
    {
        /// <summary>
        /// ヘッダーの種類からパケットを作成します。知らない種類はペイロードを読み捨てるパケットになります(null は返しません)。
        /// </summary>
        public static ViewerPacket Create(CommPacketHeader header)
        {
            switch (header.PacketType)
            {
                // The case labels mix decimal and hex: 835 is 0x0343 and 850 is 0x0352.
                case 835:
                    return new GetSoundInformationPacket();
                case 0x0348:
                    return new SetEffectParametersPacket();
                case 0x0351:
                    return new GetSeqVariablesPacket();
                case 850:
                    return new SetPreviewPlayerParameterPacket();
                default:
                    // The cast keeps only the low 16 bits of the type for the skip packet's
                    // PacketType.
                    return new SkipPacket((ushort)header.PacketType);
            }
        }

        /// <summary>
        /// 知らない種類のパケット(ペイロードを読み捨てます)
        /// </summary>
        private class SkipPacket : ViewerPacket
        {
            private readonly ushort _packetType;

            public SkipPacket(ushort packetType)
            {
                _packetType = packetType;
            }

            public override ushort PacketType
            {
                get { return _packetType; }
            }

            public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
            {
                // Reads exactly header.Size bytes and keeps none of them.
                reader.ReadBytes((int)header.Size);
            }
        }
    }
}
