// Cafe 開発機の HostIO サーバの代替: ポートマッピングとチャンネルの待ち受け(127.0.0.1 のみ)。
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CafeTarget
{
    /// <summary>
    /// ポートマッピングのポートで待ち受け、繋いできたツールに各チャンネルを 1 行ずつ
    /// "open 名前 ポート" で知らせます。チャンネルはそれぞれ空いているポートで待ち受け、
    /// 接続ごとにスレッドを立てて serve を呼びます。
    /// </summary>
    public class HostIOServer
    {
        private readonly TcpListener _mapping;
        private readonly List<KeyValuePair<string, TcpListener>> _channels = new List<KeyValuePair<string, TcpListener>>();
        private readonly List<TcpClient> _clients = new List<TcpClient>();

        public HostIOServer(int port)
        {
            _mapping = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>
        /// ポートマッピングのポート番号です。
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)_mapping.LocalEndpoint).Port; }
        }

        /// <summary>
        /// チャンネルを追加します。接続が来るたびに serve がそのストリームで呼ばれます(戻るか例外で接続を閉じます)。
        /// </summary>
        public void AddChannel(string name, Action<Stream> serve)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _channels.Add(new KeyValuePair<string, TcpListener>(name, listener));
            Accept(listener, client =>
            {
                Console.WriteLine("{0}: connected", name);
                try
                {
                    serve(client.GetStream());
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0}: closed ({1})", name, ex.GetType().Name);
                }
                client.Close();
            });
        }

        /// <summary>
        /// ポートマッピングの待ち受けを開始します。
        /// </summary>
        public void Start()
        {
            _mapping.Start();
            Accept(_mapping, client =>
            {
                Console.WriteLine("portmapping: tool connected");
                var writer = new StreamWriter(client.GetStream()) { NewLine = "\n" };
                foreach (KeyValuePair<string, TcpListener> channel in _channels)
                {
                    writer.WriteLine("open {0} {1}", channel.Key, ((IPEndPoint)channel.Value.LocalEndpoint).Port);
                }
                writer.Flush();
                lock (_clients)
                {
                    _clients.Add(client);
                }
                try
                {
                    // ツールが閉じるまで待つ
                    while (client.GetStream().Read(new byte[64], 0, 64) > 0)
                    {
                    }
                }
                catch (Exception)
                {
                }
                Console.WriteLine("portmapping: tool disconnected");
                client.Close();
            });
        }

        /// <summary>
        /// 待ち受けをやめ、ポートマッピングの接続を閉じます。
        /// </summary>
        public void Stop()
        {
            _mapping.Stop();
            foreach (KeyValuePair<string, TcpListener> channel in _channels)
            {
                channel.Value.Stop();
            }
            lock (_clients)
            {
                foreach (TcpClient client in _clients)
                {
                    client.Close();
                }
            }
        }

        private static void Accept(TcpListener listener, Action<TcpClient> serve)
        {
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception)
                {
                    // 待ち受けの終了
                }
            }) { IsBackground = true }.Start();
        }
    }
}
