/*
 * Keeps a process-wide registry of named links, each holding its channels and a cleanup callback.
 * A link counts as connected exactly while its name is in the dictionary. Add stores a link and
 * reports Connected. Disconnect removes the link under the lock, then shuts down its channels,
 * runs the callback and reports Disconnected outside the lock. Terminate disconnects every link
 * from a snapshot of the names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// 接続済みのチャンネルをリンク(名前つきの組)ごとに預かり、その状態を管理します。
    /// 状態が変わると CommSound.Instance に知らせます。
    /// </summary>
    public class CommManager
    {
        /// <summary>
        /// ツール・ビューワ・ping チャンネルのリンク名です。GetState() と IsConnected はこのリンクの状態です。
        /// </summary>
        public const string ViewerLink = "Viewer";

        /// <summary>
        /// 切断時に各通信スレッドの終了を待つ時間[ms]
        /// </summary>
        private const int DisconnectTimeout = 2000;

        private static readonly CommManager _instance = new CommManager();

        /// <summary>
        /// Guards only the link dictionary. Channel shutdown, callbacks and notifications run after
        /// release, so slow thread waits or a listener calling back into the manager do not hold
        /// the lock.
        /// </summary>
        private readonly object _lock = new object();
        private readonly Dictionary<string, Link> _links = new Dictionary<string, Link>();

        /// <summary>
        /// 預かっているリンクです。
        /// </summary>
        private class Link
        {
            public CommConnection[] Connections;
            public Action Closed;
        }

        /// <summary>
        /// インスタンスです。
        /// </summary>
        public static CommManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// ビューワのリンクが接続済みなら true です。
        /// </summary>
        public bool IsConnected
        {
            get { return GetState() == ConnectionState.Connected; }
        }

        /// <summary>
        /// どれかのリンクが接続済みなら true です(エンドポイントを切断してよいかの判断に使います)。
        /// </summary>
        public bool IsAnyLinkConnected
        {
            get
            {
                lock (_lock)
                {
                    return _links.Count > 0;
                }
            }
        }

        /// <summary>
        /// 最後に起きた接続・通信のエラーです。
        /// </summary>
        public string LastError { get; set; }

        /// <summary>
        /// ビューワのリンクの状態を取得します。
        /// </summary>
        public ConnectionState GetState()
        {
            return GetState(ViewerLink);
        }

        /// <summary>
        /// 指定リンクの状態を取得します。
        /// </summary>
        public ConnectionState GetState(string link)
        {
            lock (_lock)
            {
                // There is no in-between state: a present link is Connected, and any other name,
                // including an unknown one, is Disconnected.
                return _links.ContainsKey(link) ? ConnectionState.Connected : ConnectionState.Disconnected;
            }
        }

        /// <summary>
        /// 接続済みのチャンネルをリンクとして預かり、接続済みを知らせます。
        /// </summary>
        /// <param name="link">リンク名</param>
        /// <param name="closed">リンクを切ったあとに呼ぶ後始末(エンドポイントの切断など)</param>
        /// <param name="connections">接続済みのチャンネル</param>
        public void Add(string link, Action closed, params CommConnection[] connections)
        {
            lock (_lock)
            {
                // Adding a name that is already present replaces its entry. The earlier entry's
                // channels are not disconnected and its Closed callback is not run here.
                _links[link] = new Link { Connections = connections, Closed = closed };
            }
            Notify(link, ConnectionState.Connected);
        }

        /// <summary>
        /// リンクのチャンネルを切断し、切断を知らせます。
        /// </summary>
        public void Disconnect(string link)
        {
            Link target;
            lock (_lock)
            {
                // Removing the link inside the lock lets only one caller proceed per link. A
                // second Disconnect for the same name returns without notifying again.
                if (!_links.TryGetValue(link, out target))
                {
                    return;
                }
                _links.Remove(link);
            }

            foreach (CommConnection connection in target.Connections)
            {
                // Channels are shut down first, each with DisconnectTimeout (2000 ms), and the
                // Closed callback runs only after that.
                connection.Disconnect(DisconnectTimeout);
            }
            if (target.Closed != null)
            {
                target.Closed();
            }
            Notify(link, ConnectionState.Disconnected);
        }

        /// <summary>
        /// 通信スレッドが失敗したときに呼ばれ、すべてのリンクを切断します。
        /// </summary>
        public void Terminate()
        {
            string[] links;
            lock (_lock)
            {
                // The names are copied first because Disconnect removes entries, and enumerating
                // the live key collection while it changes would throw.
                links = _links.Keys.ToArray();
            }
            foreach (string link in links)
            {
                Disconnect(link);
            }
        }

        private void Notify(string link, ConnectionState state)
        {
            CommSound sound = CommSound.Instance;
            // With no CommSound instance, the state change is not reported anywhere.
            if (sound != null)
            {
                sound.OnConnectionChanged(new ConnectionChangedEventArgs(link, state));
            }
        }
    }
}
