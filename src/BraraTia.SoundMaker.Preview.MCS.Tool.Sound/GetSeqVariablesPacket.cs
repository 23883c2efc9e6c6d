/*
 * Asks the viewer for sequence variable values as packet type 849. The body is a
 * ToolSoundItemContainer header followed by each variable container, written with the flag true.
 * Size is the container header size plus the sum of each entry's GetWritableSize(true). Write
 * clears Viewer.GetSeqVariablesPacket.Received, so a caller can watch for the viewer-side packet
 * to set it again. Read does nothing.
 */
using System;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;
using BraraTia.SoundMaker.Framework.Preview.Communications.Viewer;
using BraraTia.SoundMaker.Framework.Preview.Communications.Error;

using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview.MCS.Tool.Sound
{
    class GetSeqVariablesPacket : ToolSoundPacket
    {
        private SeqVariableContainerCollectionCafe _variableSets;

        public GetSeqVariablesPacket(SeqVariableContainerCollectionCafe variableSets)
        {
            this._variableSets = variableSets;
        }

        public override UInt16 PacketType
        {
            get { return 849; }
        }

        public override UInt16 Size
        {
            // The sum is cast to UInt16, so a total above 65535 wraps.
            get { return(UInt16)( ToolSoundItemContainer.Size + this.ItemsSize ); }
        }

        private UInt16 ItemsSize
        {
            get
            {
                int size = 0;

                foreach (SeqVariableContainerCafe v in this._variableSets)
                {
                    // Sizes are taken with the same flag (true) that Write uses, so Size matches
                    // the bytes written.
                    size += v.GetWritableSize( true );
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

            ToolPacket.SendPacket(new GetSeqVariablesPacket(variables));
        }

        public override bool Compress(ToolPacket nextPacket)
        {
            GetSeqVariablesPacket packet = nextPacket as GetSeqVariablesPacket;

            if( packet == null )
            {
                return false;
            }

            // A following request is merged only if it has the same number of entries and the same
            // ID at each index. The queued request then covers it.
            if( this._variableSets.Count != packet._variableSets.Count )
            {
                return false;
            }

            for( int i = 0; i < this._variableSets.Count; i++ )
            {
                if( this._variableSets[i].ID != packet._variableSets[i].ID )
                {
                    return false;
                }
            }

            return true;
        }

        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
        }

        public override CommPacketHeader Write(ProtocolSoundWriter writer)
        {
            // The flag is cleared before any bytes are written, so any later true must come from a
            // new reply.
            Viewer.GetSeqVariablesPacket.Received = false;
            CommPacketHeader header = CreateHeader();
            header.Write(writer);

            ToolSoundItemContainer buffer = new ToolSoundItemContainer();
            // The item data starts right after the container header.
            buffer.offsetForData = ToolSoundItemContainer.Size;
            buffer.itemCount = (UInt32)this._variableSets.Count;
            // A single itemSize is taken from the first entry, so the collection must not be
            // empty; an empty one fails on this index.
            buffer.itemSize
                = (UInt32)this._variableSets[0].GetWritableSize( true );
            buffer.Write(writer);

            foreach (SeqVariableContainerCafe v in this._variableSets)
            {
                // Each entry is written with the flag true, matching the sizes computed for Size
                // and itemSize.
                v.Write( writer, true );
            }

            return header;
        }
    }
}
