using System.IO;

namespace Cyletec.Alto.Foundation.Communications
{
    /// <summary>
    /// エンドポイントで開いた 1 つのチャンネルです。
    /// </summary>
    public interface IComChannel
    {
        /// <summary>
        /// 送信タイムアウト[ms]
        /// </summary>
        int SendTimeout { set; }

        /// <summary>
        /// 受信タイムアウト[ms]
        /// </summary>
        int ReceiveTimeout { set; }

        /// <summary>
        /// 読み書きするストリームを取得します。
        /// </summary>
        Stream GetStream();

        /// <summary>
        /// チャンネルを閉じます。
        /// </summary>
        void Close();
    }
}
