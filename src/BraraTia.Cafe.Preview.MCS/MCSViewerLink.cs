/*
 * Opens and closes the viewer link, made of the viewer, ping and tool channels, over the shared
 * HostIOCafe endpoint. It also provides ConnectChannels, the connect routine that MCSSndEditLink
 * uses as well. Connect and Disconnect share one lock, and Connect returns true without doing
 * anything when the link is already up. A successful Connect registers the channels in CommManager
 * under CommManager.ViewerLink, with Closed as the cleanup. ToolPacket.Connection is set while the
 * link is up and cleared on failure or after close. Errors are reported through
 * CommManager.Instance.LastError, not exceptions.
 */
using BraraTia.Cafe.Preview.MCS.Ping;
using BraraTia.Cafe.Preview.MCS.Tool;
using BraraTia.Cafe.Preview.MCS.Viewer;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;
using Cyletec.Alto.Foundation.Communications;

namespace BraraTia.Cafe.Preview.MCS
{
    /// <summary>
    /// ビューワとのリンク(ツール・ビューワ・ping チャンネル)をホストから接続・切断します。
    /// HostIOCafe に接続し、各チャンネルにエンドポイントとチャンネル名を渡して接続し、CommManager に預けます。
    /// </summary>
    public static class MCSViewerLink
    {
        private static readonly object _lock = new object();

        /// <summary>
        /// MCS 接続のチャンネル名です(HostIO サーバが通知する名前)。
        /// </summary>
        public static string ChannelName(MCSConnection connection)
        {
            // The prefix joined with the connection's Channel value; ConnectChannels uses it as
            // the port name.
            return "MCS_" + connection.Channel;
        }

        /// <summary>
        /// 接続済みなら true です。
        /// </summary>
        public static bool IsConnected
        {
            get { return CommManager.Instance.GetState(CommManager.ViewerLink) == ConnectionState.Connected; }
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

                var tool = new MCSToolConnection();
                ToolPacket.Connection = tool; // 接続直後の VersionPacket / ResetPacket をキューに積めるように先に設定する
                // 応答を受けるビューワチャンネルを先に開き、送り始めるツールチャンネルは最後に開く
                MCSConnection[] connections = { new MCSViewerConnection(), new MCSPingConnection(), tool };
                if (!ConnectChannels(connections))
                {
                    // Cleared again so ToolPacket is not left pointing at a tool channel that
                    // never opened.
                    ToolPacket.Connection = null;
                    return false;
                }

                CommManager.Instance.Add(CommManager.ViewerLink, Closed, connections);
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
                CommManager.Instance.Disconnect(CommManager.ViewerLink);
            }
        }

        /// <summary>
        /// HostIOCafe に接続し、各チャンネルを順に接続します(realtime-edit のリンクも同じ手順で使えます)。
        /// 失敗したら接続済みのものを切断して false を返します。
        /// </summary>
        public static bool ConnectChannels(MCSConnection[] connections)
        {
            IComEndPoint endPoint = HostIOCafe.Instance;
            // Cleared first, so any error left afterwards belongs to this attempt.
            CommManager.Instance.LastError = null;
            try
            {
                // Any exception from the endpoint becomes a LastError message and a false result
                // instead of propagating.
                endPoint.Connect(null);
            }
            catch (System.Exception ex)
            {
                CommManager.Instance.LastError = "HostIO に接続できません: " + ex.Message;
                return false;
            }

            for (int i = 0; i < connections.Length; i++)
            {
                connections[i].ComEndPoint = endPoint;
                connections[i].Port = ChannelName(connections[i]);
                // Each channel connects through the shared endpoint to the local address, after
                // its endpoint and port name have been set just above.
                if (!connections[i].Connect(null, "127.0.0.1"))
                {
                    // Only the channels before i are undone, since channel i itself failed to
                    // open.
                    for (int j = 0; j < i; j++)
                    {
                        connections[j].Disconnect(0);
                    }
                    // The shared endpoint is kept while another registered link is still
                    // connected.
                    if (!CommManager.Instance.IsAnyLinkConnected)
                    {
                        endPoint.Disconnect();
                    }
                    // An error set by the failed channel itself is kept; the generic "cannot open
                    // channel" text is only a fallback.
                    if (CommManager.Instance.LastError == null)
                    {
                        CommManager.Instance.LastError = "チャンネル " + connections[i].Port + " を開けません";
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// リンクを切ったあとの後始末です(ほかのリンクが使っていなければエンドポイントを切断します)。
        /// </summary>
        private static void Closed()
        {
            ToolPacket.Connection = null;
            // Closes the shared endpoint only when CommManager reports no connected link at all.
            if (!CommManager.Instance.IsAnyLinkConnected)
            {
                HostIOCafe.Instance.Disconnect();
            }
        }
    }
}
