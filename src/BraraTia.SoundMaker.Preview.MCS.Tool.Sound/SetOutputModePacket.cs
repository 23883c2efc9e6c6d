/*
 * Sends the main and DRC output modes as packet type 772. The body is one
 * ToolSoundOutputModeParameters, and Size is that structure's size. Send returns without queuing
 * when there is no connection. Compress is not overridden here, so merging follows the base class.
 * Write sets no Received flag.
 */
using System;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;
using BraraTia.SoundMaker.Framework.Preview.Communications.Viewer;
using BraraTia.SoundMaker.Framework.Preview.Communications.Error;

using MELRATRO.ProtocolSound;
using LORVELIN.ProtocolSound;

namespace BraraTia.SoundMaker.Preview.MCS.Tool.Sound
{
    public class SetOutputModePacket : ToolSoundPacket
    {
        private ToolSoundOutputMode mainOutputMode;
        private ToolSoundOutputMode drcOutputMode;

        public SetOutputModePacket(
            ToolSoundOutputMode mainOutputMode, ToolSoundOutputMode drcOutputMode)
        {
            // The two modes are kept as given and copied into the structure only when Write runs.
            this.mainOutputMode = mainOutputMode;
            this.drcOutputMode = drcOutputMode;
        }

        public override UInt16 PacketType
        {
            get { return 772; }
        }

        public override UInt16 Size
        {
            // The body is exactly one parameter structure, so Size is that structure's size.
            get { return ToolSoundOutputModeParameters.Size; }
        }

        public static void Send(
            ToolSoundOutputMode mainOutputMode, ToolSoundOutputMode drcOutputMode)
        {
            // connectしていない時は無視
            if (!CommManager.Instance.IsConnected)
            {
                return;
            }

            ToolPacket.SendPacket(
                new SetOutputModePacket(mainOutputMode, drcOutputMode));
        }

        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
        }

        public override CommPacketHeader Write(ProtocolSoundWriter writer)
        {
            // ヘッダー
            CommPacketHeader header = CreateHeader();
            header.Write(writer);

            ToolSoundOutputModeParameters parameter = new ToolSoundOutputModeParameters();
            // The main mode and DRC mode go into separate fields of a single structure written
            // after the header.
            parameter.mainOutputMode = this.mainOutputMode;
            parameter.drcOutputMode = this.drcOutputMode;
            parameter.Write(writer);

            return header;
        }
    }
}
