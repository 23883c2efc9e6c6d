// Cafe 開発機のサウンドランタイムのリアルタイム編集(SndEdit)の代替: ハートビート、変更アイテムの問い合わせ、サウンドハンドル情報。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace CafeTarget
{
    /// <summary>
    /// realtime-edit のチャンネルです。sync では 500ms ごとにハートビート(種類 0x0001、サイズ 0)を送って応答を読み、
    /// 1 秒ごとに変更アイテムの問い合わせ(0x0002)を送って応答(変更されたサウンド名)を表示します。
    /// ctrl では接続時とハンドルの変更時にサウンドハンドル情報(0x80)を送ります。func には何も送りません。
    /// </summary>
    public class EditChannels
    {
        private const uint Heartbeat = 0x0001;
        private const uint QueryInvalidItem = 0x0002;
        private const uint UpdateSoundHandleInfo = 0x80;
        private const int Interval = 500;

        private static readonly string[] StateNames = { "disabled", "stopped", "preparing", "playing", "paused" };

        private readonly object _lock = new object();
        private readonly SortedDictionary<int, KeyValuePair<string, uint>> _handles = new SortedDictionary<int, KeyValuePair<string, uint>>();
        private volatile bool _heartbeat = true;
        private Stream _ctrl;

        /// <summary>
        /// 入力行が realtime-edit の操作なら行って true を返します。
        /// </summary>
        public bool Command(string line)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "heartbeat")
            {
                _heartbeat = words[1] != "off";
                Console.WriteLine("sync: heartbeat {0}", _heartbeat ? "on" : "off");
                return true;
            }
            int index, state;
            if (words.Length == 4 && words[0] == "handle" && int.TryParse(words[1], out index)
                && (state = Array.IndexOf(StateNames, words[3].ToLowerInvariant())) >= 0)
            {
                lock (_lock)
                {
                    _handles[index] = new KeyValuePair<string, uint>(words[2], (uint)state);
                    SendHandles();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// sync チャンネル: ハートビートと問い合わせを送り、応答を読みます。
        /// </summary>
        public void ServeSync(Stream stream)
        {
            bool acknowledged = false;
            for (int tick = 1; ; tick++)
            {
                Thread.Sleep(Interval);
                if (_heartbeat)
                {
                    Send(stream, Heartbeat, new byte[0]);
                    Receive(stream, Heartbeat);
                    if (!acknowledged || ToolChannel.Verbose)
                    {
                        Console.WriteLine("sync: heartbeat acknowledged");
                        acknowledged = true;
                    }
                }
                if (tick % 2 == 0)
                {
                    Send(stream, QueryInvalidItem, new byte[0]);
                    byte[] answer = Receive(stream, QueryInvalidItem);
                    string[] names = ReadNames(answer);
                    if (names.Length > 0 || ToolChannel.Verbose)
                    {
                        Console.WriteLine("sync: changed items: {0}", string.Join(", ", names));
                    }
                }
            }
        }

        /// <summary>
        /// ctrl チャンネル: 接続時にサウンドハンドル情報を送り、閉じられるまで待ちます(ツールからのパケットは表示して捨てます)。
        /// </summary>
        public void ServeCtrl(Stream stream)
        {
            lock (_lock)
            {
                _ctrl = stream;
                SendHandles();
            }
            try
            {
                while (true)
                {
                    byte[] header = Wire.ReadBytes(stream, 8);
                    Wire.ReadBytes(stream, (int)Wire.U32(header, 4));
                    Console.WriteLine("ctrl: got type=0x{0:x4}", Wire.U32(header, 0) & 0x7fffffff);
                }
            }
            finally
            {
                lock (_lock)
                {
                    if (_ctrl == stream)
                    {
                        _ctrl = null;
                    }
                }
            }
        }

        /// <summary>
        /// func チャンネル: 送るものはなく、閉じられるまで待ちます。
        /// </summary>
        public static void ServeFunc(Stream stream)
        {
            while (true)
            {
                Wire.ReadBytes(stream, 1);
            }
        }

        /// <summary>
        /// サウンドハンドル情報(u32 個数、各ハンドル = u32 状態 + 名前)を ctrl チャンネルへ送ります(_lock の中で呼びます)。
        /// </summary>
        private void SendHandles()
        {
            int count = _handles.Count == 0 ? 0 : _handles.Keys.Last() + 1;
            var payload = new MemoryStream();
            Wire.Put(payload, count);
            for (int i = 0; i < count; i++)
            {
                KeyValuePair<string, uint> handle;
                if (!_handles.TryGetValue(i, out handle))
                {
                    handle = new KeyValuePair<string, uint>(string.Empty, 0);
                }
                Wire.Put(payload, handle.Value);
                PutName(payload, handle.Key);
            }

            if (_ctrl == null)
            {
                Console.WriteLine("ctrl: not connected, sound-handle info kept");
                return;
            }
            Send(_ctrl, UpdateSoundHandleInfo, payload.ToArray());
            Console.WriteLine("ctrl: sent sound-handle info ({0} handles)", count);
        }

        private static void Send(Stream stream, uint type, byte[] payload)
        {
            var buffer = new MemoryStream();
            Wire.Put(buffer, type);
            Wire.Put(buffer, payload.Length);
            buffer.Write(payload, 0, payload.Length);
            stream.Write(buffer.ToArray(), 0, (int)buffer.Length);
        }

        /// <summary>
        /// 応答を 1 つ読み、種類が違えば InvalidDataException です。
        /// </summary>
        private static byte[] Receive(Stream stream, uint type)
        {
            byte[] header = Wire.ReadBytes(stream, 8);
            byte[] payload = Wire.ReadBytes(stream, (int)Wire.U32(header, 4));
            if (Wire.U32(header, 0) != type)
            {
                throw new InvalidDataException("unexpected reply type 0x" + Wire.U32(header, 0).ToString("x"));
            }
            return payload;
        }

        /// <summary>
        /// 名前 = u32 バイト数 + UTF-8(4 バイト境界まで 0 で埋める)
        /// </summary>
        private static void PutName(Stream stream, string name)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(name);
            Wire.Put(stream, bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
            stream.Write(new byte[3], 0, (4 - bytes.Length % 4) % 4);
        }

        /// <summary>
        /// u32 個数と名前の並びを読みます。
        /// </summary>
        private static string[] ReadNames(byte[] data)
        {
            var names = new string[Wire.U32(data, 0)];
            int offset = 4;
            for (int i = 0; i < names.Length; i++)
            {
                int length = Wire.I32(data, offset);
                names[i] = Encoding.UTF8.GetString(data, offset + 4, length);
                offset += 4 + (length + 3) / 4 * 4;
            }
            return names;
        }
    }
}
