/*
 * Answers the target's query for changed sound names. Read discards the query payload and converts
 * the names from the service to UTF-8. Size and Write build the reply from those bytes, so Read
 * must run first for the reply to carry any names.
 */
using System.Text;
using BraraTia.SoundMaker.Preview.Service;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Sync
{
    /// <summary>
    /// ターゲットからの「前回の問い合わせ以降にエディタで変更されたサウンド」の問い合わせ。
    /// RealtimeEditService が記録したサウンド名で応答します。
    /// 応答: u32 個数、各名前 = u32 バイト数 + UTF-8 (4 バイト境界まで 0 で埋める)
    /// </summary>
    public class QueryInvalidItemPacket : SyncPacket
    {
        /// <summary>
        /// パケットタイプ
        /// </summary>
        public const ushort Type = 0x0002;

        private byte[][] _names = new byte[0][];

        public override ushort PacketType
        {
            get { return Type; }
        }

        public override ushort Size
        {
            get
            {
                // Four bytes hold the count, then each name takes a length word plus its bytes
                // rounded up to a multiple of four. For names of 2 and 5 bytes: 4 + (4 + 4) + (4 +
                // 8) = 24.
                int size = 4;
                foreach (byte[] name in _names)
                {
                    size += 4 + (name.Length + 3) / 4 * 4;
                }
                return (ushort)size;
            }
        }

        /// <summary>
        /// 受信(内容はなし)。応答する名前をサービスから受け取ります。
        /// </summary>
        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
            // The whole query payload is consumed so the next header starts in the right place.
            reader.ReadBytes((int)header.Size);

            RealtimeEditService service = RealtimeEditService.Instance;
            // With no service instance, the reply carries a count of zero.
            string[] items = service != null ? service.TakeInvalidItems() : new string[0];

            _names = new byte[items.Length][];
            for (int i = 0; i < items.Length; i++)
            {
                _names[i] = Encoding.UTF8.GetBytes(items[i]);
            }
        }

        /// <summary>
        /// 応答(変更されたサウンド名の一覧)
        /// </summary>
        public override CommPacketHeader Write(ProtocolSoundWriter writer)
        {
            CommPacketHeader header = CreateHeader();
            header.Write(writer);

            writer.Write((uint)_names.Length);
            foreach (byte[] name in _names)
            {
                writer.Write((uint)name.Length);
                // Packs four bytes per word with the first byte highest and zero padding. The 5
                // bytes "abcde" become 0x61626364 and 0x65000000, which matches the rounded size.
                // An empty name writes only its length.
                for (int i = 0; i < name.Length; i += 4)
                {
                    uint word = 0;
                    for (int j = i; j < i + 4; j++)
                    {
                        word = (word << 8) | (j < name.Length ? name[j] : 0u);
                    }
                    writer.Write(word);
                }
            }
            return header;
        }
    }
}
