namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// 1 つのチャンネルの接続の基底です。
    /// </summary>
    public abstract class CommConnection
    {
        /// <summary>
        /// 接続します。
        /// </summary>
        public abstract bool Connect();

        /// <summary>
        /// 接続中なら true です。
        /// </summary>
        public abstract bool IsConnected { get; }

        /// <summary>
        /// 切断します。
        /// </summary>
        public abstract void Disconnect();

        /// <summary>
        /// 通信スレッドの終了を指定ミリ秒待って切断します。
        /// </summary>
        public abstract void Disconnect(int timeout);

        /// <summary>
        /// パケットを送ります。
        /// </summary>
        public abstract void SendPacket(CommPacket packet);
    }
}
