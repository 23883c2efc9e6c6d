/*
 * Opens and closes the SndEdit link. Its sync, ctrl and func channels are passed to
 * MCSViewerLink.ConnectChannels and then registered in CommManager under LinkName, with Closed as
 * the cleanup. Connect and Disconnect are serialized by one lock, and Connect returns true without
 * doing anything when the link is already connected. The HostIO endpoint is shared with the viewer
 * link, so Closed leaves it open while the viewer link is still connected.
 */
using BraraTia.Cafe.Preview.MCS.Ctrl;
using BraraTia.Cafe.Preview.MCS.Func;
using BraraTia.Cafe.Preview.MCS.Sync;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using Cyletec.Alto.Foundation.Communications;

namespace BraraTia.Cafe.Preview.MCS
{
    /// <summary>
    /// リアルタイム編集(SndEdit)のリンク(sync・ctrl・func チャンネル)をホストから接続・切断します。
    /// ビューワのリンクと同じ手順で接続し、CommManager に預けます。通信スレッドが失敗するか
    /// 同期がタイムアウトすると CommManager.Terminate でリンクが切れます。
    /// </summary>
    public static class MCSSndEditLink
    {
        /// <summary>
        /// CommManager でのリンク名
        /// </summary>
        public const string LinkName = "SndEdit";

        private static readonly object _lock = new object();

        /// <summary>
        /// 接続済みなら true です。
        /// </summary>
        public static bool IsConnected
        {
            get { return CommManager.Instance.GetState(LinkName) == ConnectionState.Connected; }
        }

        /// <summary>
        /// 接続します。失敗すると false を返し、理由は CommManager.Instance.LastError にあります。
        /// </summary>
        public static bool Connect()
        {
            lock (_lock)
            {
                if (IsConnected)
                {
                    return true;
                }

                // The array order is the connect order; if one channel fails, ConnectChannels
                // disconnects the ones already opened.
                MCSConnection[] connections = { new MCSSyncConnection(), new MCSCtrlConnection(), new MCSFuncConnection() };
                if (!MCSViewerLink.ConnectChannels(connections))
                {
                    return false;
                }

                // Registered only after every channel is open, so a failed attempt leaves nothing
                // in CommManager under this name.
                CommManager.Instance.Add(LinkName, Closed, connections);
                return true;
            }
        }

        /// <summary>
        /// 切断します。
        /// </summary>
        public static void Disconnect()
        {
            lock (_lock)
            {
                CommManager.Instance.Disconnect(LinkName);
            }
        }

        /// <summary>
        /// リンクを切ったあとの後始末です(ビューワのリンクが使っていなければエンドポイントを切断します)。
        /// </summary>
        private static void Closed()
        {
            if (!MCSViewerLink.IsConnected)
            {
                HostIOCafe.Instance.Disconnect();
            }
        }
    }
}
