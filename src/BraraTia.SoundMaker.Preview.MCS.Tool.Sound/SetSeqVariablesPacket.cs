/*
 * Sends sequence variable values to the viewer as packet type 848. The body has the same layout as
 * the get request: a ToolSoundItemContainer header followed by each variable container, here
 * written with the flag false. Size adds a fixed 12 bytes to the sum of GetWritableSize(false).
 * Compress always returns false, so every set request is queued and sent in order. Write clears no
 * Received flag.
 */
using System;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;
using BraraTia.SoundMaker.Framework.Preview.Communications.Error;

using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview.MCS.Tool.Sound
{
    class SetSeqVariablesPacket : ToolSoundPacket
    {
        private SeqVariableContainerCollectionCafe _variableSets;

        public SetSeqVariablesPacket(SeqVariableContainerCollectionCafe variableSets)
        {
            this._variableSets = variableSets;
        }


        public override UInt16 PacketType
        {
            get { return 848; }
        }

        public override UInt16 Size
        {
            // The items' total gets 12 added, and the result is truncated to UInt16.
            get { return (UInt16)( 12 + this.ItemsSize ); }
        }

        private UInt16 ItemsSize
        {
            get
            {
                int size = 0;

                foreach (SeqVariableContainerCafe v in this._variableSets)
                {
                    // The flag false matches how Write serializes the entries, so Size agrees with
                    // the bytes written.
                    size += v.GetWritableSize( false );
                }

                return (UInt16)size;
            }
        }

        public static void Send(SeqVariableContainerCollectionCafe variables)
        {
            // connectしていない時は無視
            if (!CommManager.Instance.IsConnected)
            {
                return;
            }

            ToolPacket.SendPacket(new SetSeqVariablesPacket(variables));
        }

        public override bool Compress(ToolPacket nextPacket)
        {
            // Merging is never done, so no queued value change is lost.
            return false;
        }

        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
        }

        public override CommPacketHeader Write(ProtocolSoundWriter writer)
        {
            CommPacketHeader header = CreateHeader();
            header.Write(writer);

            ToolSoundItemContainer buffer = new ToolSoundItemContainer();
            buffer.offsetForData = ToolSoundItemContainer.Size;
            buffer.itemCount = (UInt32)this._variableSets.Count;
            // itemSize comes from the first entry, so the collection must not be empty.
            buffer.itemSize
                = (UInt32)this._variableSets[0].GetWritableSize( false );
            buffer.Write(writer);

            foreach (SeqVariableContainerCafe v in this._variableSets)
            {
                // Entries are written in collection order with the flag false.
                v.Write( writer, false );
            }

            return header;
        }
    }
}
