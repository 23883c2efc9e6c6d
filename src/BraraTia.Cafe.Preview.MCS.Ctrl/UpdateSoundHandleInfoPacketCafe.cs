/*
 * Decodes the target's sound-handle update packet into an array of label and state pairs and
 * publishes it through a static property for readers such as the console's handles command. Read
 * parses the whole payload into a new array and only then swaps it into the volatile field. A
 * reader on another thread therefore gets either the previous list or the new complete one. All
 * integers are big-endian and are read by the private ReadUInt32 helper.
 */
using System.Text;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Ctrl;
using BraraTia.SoundMaker.Preview;

namespace BraraTia.Cafe.Preview.MCS.Ctrl
{
    /// <summary>
    /// ターゲットのサウンドハンドル情報の更新(タイプ 0x80)。受信した情報を SoundHandleInfos に保持します。
    /// 内容: u32 ハンドル数、各ハンドル = u32 状態(PreviewPlayerState) + u32 ラベルのバイト数 + UTF-8 ラベル(4 バイト境界まで埋める)
    /// </summary>
    public class UpdateSoundHandleInfoPacketCafe : CtrlPacket
    {
        /// <summary>
        /// サウンドハンドル１つの情報
        /// </summary>
        public class SoundHandleInfo
        {
            public SoundHandleInfo(string label, PreviewPlayerState state)
            {
                Label = label;
                State = state;
            }

            /// <summary>
            /// ハンドルが持つサウンドのラベル(空ならサウンドなし)
            /// </summary>
            public string Label { get; private set; }

            /// <summary>
            /// ハンドルの状態
            /// </summary>
            public PreviewPlayerState State { get; private set; }
        }

        /// <summary>
        /// Starts empty rather than null, so SoundHandleInfos can be enumerated before any packet
        /// arrives.
        /// </summary>
        private static volatile SoundHandleInfo[] _soundHandleInfos = new SoundHandleInfo[0];

        public UpdateSoundHandleInfoPacketCafe() { }

        /// <summary>
        /// 最後に受信したサウンドハンドル情報(ハンドル番号順)
        /// </summary>
        public static SoundHandleInfo[] SoundHandleInfos
        {
            get { return _soundHandleInfos; }
        }

        public override ushort PacketType
        {
            get { return 0x80; }
        }

        /// <summary>
        /// 受信
        /// </summary>
        public override void Read(ProtocolSoundReader reader, CommPacketHeader header)
        {
            // The whole payload of header.Size bytes is taken at once and then decoded from the
            // array.
            byte[] data = reader.ReadBytes((int)header.Size);
            int offset = 0;

            // The first u32 is the handle count; a count of 0 yields an empty array.
            SoundHandleInfo[] infos = new SoundHandleInfo[ReadUInt32(data, ref offset)];
            for (int i = 0; i < infos.Length; i++)
            {
                PreviewPlayerState state = (PreviewPlayerState)ReadUInt32(data, ref offset);
                int length = (int)ReadUInt32(data, ref offset);
                string label = Encoding.UTF8.GetString(data, offset, length);
                // Skips the label rounded up to a multiple of four: a 5-byte label advances offset
                // by (5+3)/4*4 = 8, and an empty one by 0.
                offset += (length + 3) / 4 * 4;
                infos[i] = new SoundHandleInfo(label, state);
            }
            _soundHandleInfos = infos;
        }

        /// <summary>
        /// ビッグエンディアンの u32 を読みます。
        /// </summary>
        private static uint ReadUInt32(byte[] data, ref int offset)
        {
            // Most significant byte first: bytes 00 00 01 02 give 258.
            uint value = (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
            offset += 4;
            return value;
        }
    }
}
