namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// 通信パケットの基底です。ヘッダーの後に Size バイトのペイロードが続きます。
    /// </summary>
    public abstract class CommPacket
    {
        /// <summary>
        /// パケットの種類です。
        /// </summary>
        public abstract ushort PacketType { get; }

        /// <summary>
        /// ペイロードのバイト数です。
        /// </summary>
        public virtual ushort Size
        {
            get { return 0; }
        }

        /// <summary>
        /// 送った後に同じチャンネルで応答を待つときに true です。
        /// </summary>
        public virtual bool Reply
        {
            get { return false; }
        }

        /// <summary>
        /// ヘッダーに続くペイロードを読み込みます。
        /// </summary>
        public abstract void Read(ProtocolSoundReader reader, CommPacketHeader header);

        /// <summary>
        /// パケットを書き込みます(既定はヘッダーだけ)。
        /// </summary>
        public virtual CommPacketHeader Write(ProtocolSoundWriter writer)
        {
            CommPacketHeader header = CreateHeader();
            header.Write(writer);
            return header;
        }

        /// <summary>
        /// このパケットの種類とサイズからヘッダーを作成します。
        /// </summary>
        protected CommPacketHeader CreateHeader()
        {
            return new CommPacketHeader(PacketType, Size);
        }
    }
}
