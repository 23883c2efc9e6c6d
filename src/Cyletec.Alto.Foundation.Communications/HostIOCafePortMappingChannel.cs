/*
 * Keeps one connection to the HostIO port mapping server and turns its text announcements into
 * ChannelOpend and ChannelClosed events, while tracking which channels are open. Open connects
 * through the base class and then starts a background thread that runs ReadAnnouncements.
 * OnClosing sets flags that stop that thread and suppress the closing events it would otherwise
 * raise when the connection ends. All events are raised on that background thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Cyletec.Alto.Foundation.Communications
{
    /// <summary>
    /// HostIO サーバのポートマッピングチャンネルです。127.0.0.1 の Port に接続し、
    /// サーバが送る 1 行 1 件のチャンネル通知("open 名前 ポート" / "close 名前 ポート")を読んで
    /// ChannelOpend / ChannelClosed を発生させます。
    /// </summary>
    public class HostIOCafePortMappingChannel : HostIOCafeChannel
    {
        /// <summary>
        /// ポートマッピングのポート番号の既定値
        /// </summary>
        public const int DefaultPort = 6900;

        /// <summary>
        /// 接続を数え終えるのを待つ時間[ms]
        /// </summary>
        private const int ConnectedWaitTime = 1000;

        private readonly List<HostIOCafeChannelInfo> _channels = new List<HostIOCafeChannelInfo>();
        private volatile bool _opened;
        private volatile bool _closed;
        private Thread _thread;

        /// <summary>
        /// The constructor reads PortMappingPort when each instance is made, so changing the port
        /// later affects only channels created afterwards.
        /// </summary>
        static HostIOCafePortMappingChannel()
        {
            PortMappingPort = DefaultPort;
        }

        /// <summary>
        /// 接続するポートマッピングのポート番号(設定)です。
        /// </summary>
        public static int PortMappingPort { get; set; }

        /// <summary>
        /// 設定のポート番号でチャンネルを作成します。
        /// </summary>
        public HostIOCafePortMappingChannel()
            : base(PortMappingPort)
        {
            // 通知はいつ届くか分からないので、受信はタイムアウトさせません
            ReceiveTimeout = 0;
        }

        /// <summary>
        /// チャンネルが開かれたときに発生します。
        /// </summary>
        public event EventHandler<HostIOCafeChannelEventArgs> ChannelOpend;

        /// <summary>
        /// チャンネルが閉じられたときに発生します。
        /// </summary>
        public event EventHandler<HostIOCafeChannelEventArgs> ChannelClosed;

        /// <summary>
        /// サーバと繋がっていれば true です(サーバが切断すると false になります)。
        /// </summary>
        public new bool IsOpened
        {
            get { return _opened; }
        }

        /// <summary>
        /// サーバへ接続し、通知を読むスレッドを開始します。接続できなければ例外です。
        /// </summary>
        public new void Open()
        {
            // If base.Open throws, _opened stays false and no thread starts.
            base.Open();
            _opened = true;
            _thread = new Thread(ReadAnnouncements) { IsBackground = true, Name = "HostIOCafePortMapping" };
            _thread.Start();
        }

        protected override void OnClosing()
        {
            _closed = true;
            _opened = false;
        }

        /// <summary>
        /// 通知を読み、イベントを発生させます。サーバが切断したら開いていたチャンネルをすべて閉じたことにします。
        /// </summary>
        private void ReadAnnouncements()
        {
            // HostIOCafe が Open の後で接続を数えるまで待つ(数える前の通知は捨てられるため)
            SpinWait.SpinUntil(() => HostIOCafe.Instance.IsConnected || !_opened, ConnectedWaitTime);
            try
            {
                var reader = new StreamReader(GetStream());
                string line;
                // _closed is checked only after ReadLine returns, so a line that arrives after
                // Close is dropped.
                while ((line = reader.ReadLine()) != null && !_closed)
                {
                    // Splitting on single spaces turns "open audio 6003" into name audio and port
                    // 6003. A name containing a space, a doubled space or a non-numeric port makes
                    // the line skipped, and any first word other than open or close is ignored.
                    string[] words = line.Split(' ');
                    int port;
                    if (words.Length != 3 || !int.TryParse(words[2], out port))
                    {
                        continue;
                    }

                    var info = new HostIOCafeChannelInfo(words[1], port);
                    if (words[0] == "open")
                    {
                        _channels.Add(info);
                        Raise(ChannelOpend, info);
                    }
                    else if (words[0] == "close")
                    {
                        // Removes every entry with that name whatever its port, so two opens of
                        // one name are both cleared by a single close.
                        _channels.RemoveAll(c => c.Name == info.Name);
                        Raise(ChannelClosed, info);
                    }
                }
            }
            catch (Exception)
            {
                // 閉じられた
            }

            // Reached on end of stream or any exception. When the server ended the connection
            // rather than Close, each channel still recorded gets a ChannelClosed event.
            _opened = false;
            if (!_closed)
            {
                foreach (HostIOCafeChannelInfo info in _channels)
                {
                    Raise(ChannelClosed, info);
                }
            }
            _channels.Clear();
        }

        /// <summary>
        /// With no subscribers the handler is null and nothing is raised.
        /// </summary>
        private void Raise(EventHandler<HostIOCafeChannelEventArgs> handler, HostIOCafeChannelInfo info)
        {
            if (handler != null)
            {
                handler(this, new HostIOCafeChannelEventArgs(info));
            }
        }
    }
}
