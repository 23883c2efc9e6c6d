using System.Threading;

namespace Cyletec.Alto.Foundation.Communications
{
    /// <summary>
    /// 通信の相手先(エンドポイント)です。接続するとチャンネルを名前で開けます。
    /// </summary>
    public interface IComEndPoint
    {
        /// <summary>
        /// 接続済みなら true です。
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// 接続します。チャンネルの通知は syncContext があればそこへ送られます。
        /// </summary>
        void Connect(SynchronizationContext syncContext);

        /// <summary>
        /// チャンネルを開きます。まだ開けなければ null です。
        /// </summary>
        IComChannel OpenChannel(object port);

        /// <summary>
        /// 切断します。
        /// </summary>
        void Disconnect();
    }
}
