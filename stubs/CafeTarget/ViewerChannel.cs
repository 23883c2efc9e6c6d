// Cafe 開発機のサウンドビューワの代替: ビューワチャンネル(ビューワからツールへの送信)。
using System;
using System.IO;
using System.Threading;

namespace CafeTarget
{
    /// <summary>
    /// ビューワチャンネルです。ツールへの応答パケットをいま繋がっている接続へ送ります。
    /// </summary>
    public class ViewerChannel
    {
        /// <summary>
        /// 送るときにビューワチャンネルの接続を待つ時間[ms]
        /// </summary>
        private const int ConnectWaitTime = 2000;

        private readonly object _lock = new object();
        private Stream _stream;

        /// <summary>
        /// 接続を受け持ち、閉じられるまで待ちます(ツールからは何も届きません)。
        /// </summary>
        public void Serve(Stream stream)
        {
            lock (_lock)
            {
                _stream = stream;
                Monitor.PulseAll(_lock);
            }
            try
            {
                Wire.ReadBytes(stream, 1);
            }
            finally
            {
                lock (_lock)
                {
                    if (_stream == stream)
                    {
                        _stream = null;
                    }
                }
            }
        }

        /// <summary>
        /// ヘッダー(種類、ペイロードのサイズ)とペイロードを 1 度に送ります。
        /// </summary>
        public void Send(uint type, byte[] payload, string text, bool quiet = false)
        {
            var buffer = new MemoryStream();
            Wire.Put(buffer, type);
            Wire.Put(buffer, payload.Length);
            buffer.Write(payload, 0, payload.Length);
            lock (_lock)
            {
                // ツールはチャンネルを続けて開くので、ビューワチャンネルの受け付けが少し遅れることがある
                if (_stream == null)
                {
                    Monitor.Wait(_lock, ConnectWaitTime);
                }
                if (_stream == null)
                {
                    Console.WriteLine("viewer: not connected, dropped {0}", text);
                    return;
                }
                _stream.Write(buffer.ToArray(), 0, (int)buffer.Length);
            }
            if (!quiet)
            {
                Console.WriteLine("viewer: sent {0}", text);
            }
        }
    }
}
