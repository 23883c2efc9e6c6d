namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// パケットのヘッダーです。ビッグエンディアンの u32 種類(最上位ビットがエラー)と u32 ペイロードサイズの 8 バイトです。
    /// </summary>
    public class CommPacketHeader
    {
        /// <summary>
        /// 種類のワードでエラー応答を表すビット
        /// </summary>
        public const uint ErrorFlag = 0x80000000;

        /// <summary>
        /// 種類とペイロードサイズを指定してヘッダーを作成します。
        /// </summary>
        public CommPacketHeader(uint packetType, uint size)
        {
            PacketType = packetType;
            Size = size;
        }

        /// <summary>
        /// ストリームからヘッダーを読み込みます。
        /// </summary>
        public CommPacketHeader(ProtocolSoundReader reader)
        {
            uint type = reader.ReadUInt32();
            Error = (type & ErrorFlag) != 0;
            PacketType = type & ~ErrorFlag;
            Size = reader.ReadUInt32();
        }

        /// <summary>
        /// パケットの種類です。
        /// </summary>
        public uint PacketType { get; protected set; }

        /// <summary>
        /// ヘッダーに続くペイロードのバイト数です。
        /// </summary>
        public uint Size { get; protected set; }

        /// <summary>
        /// エラー応答のときに true です。
        /// </summary>
        public bool Error { get; protected set; }

        /// <summary>
        /// ヘッダーを書き込みます。
        /// </summary>
        public void Write(ProtocolSoundWriter writer)
        {
            writer.Write(PacketType | (Error ? ErrorFlag : 0));
            writer.Write(Size);
        }

        public override string ToString()
        {
            return string.Format("type 0x{0:x4} size {1}{2}", PacketType, Size, Error ? " error" : string.Empty);
        }
    }
}
