// Stand-in: 外部ツール LORVELIN_SmfConverter.exe (標準 MIDI ファイルをテキストシーケンスに変換) の代替です。
// フォーマット 0/1 のノート (ベロシティと長さ)、プログラムチェンジ、テンポを、使われている MIDI チャンネルごとの
// トラックに書き出します。書式は README の「Sequence formats (text and binary)」を参照してください。

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace LORVELIN.SmfConverter
{
    /// <summary>
    /// 標準 MIDI ファイルをテキストシーケンスに変換するコマンドです。(使い方: -o OUT IN)
    /// </summary>
    public static class Program
    {
        private static readonly string[] _keyNames = { "cn", "cs", "dn", "ds", "en", "fn", "fs", "gn", "gs", "an", "as", "bn" };

        /// <summary>
        /// 書き出すイベント (絶対ティック、チャンネル、テキスト) です。
        /// </summary>
        private class Event
        {
            public long Tick;
            public int Channel;
            public string Text;
            public int Order;
        }

        public static int Main(string[] args)
        {
            if (args.Length != 3 || args[0] != "-o")
            {
                Console.Error.WriteLine("usage: LORVELIN_SmfConverter -o OUT IN");
                return 2;
            }

            try
            {
                File.WriteAllText(args[1], Convert(File.ReadAllBytes(args[2]), Path.GetFileName(args[2])));
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(args[2] + ": error: " + e.Message);
                return 1;
            }
        }

        private static string Convert(byte[] smf, string name)
        {
            if (smf.Length < 14 || Encoding.ASCII.GetString(smf, 0, 4) != "MThd")
            {
                throw new FormatException("not a standard MIDI file");
            }
            int format = U16(smf, 8);
            int trackCount = U16(smf, 10);
            int division = U16(smf, 12);
            if (format > 1 || (division & 0x8000) != 0 || division == 0)
            {
                throw new FormatException("only format 0/1 with ticks per quarter note is supported");
            }

            var events = new List<Event>();
            int pos = 8 + (int)U32(smf, 4);
            for (int t = 0; t < trackCount; t++)
            {
                if (pos + 8 > smf.Length || Encoding.ASCII.GetString(smf, pos, 4) != "MTrk")
                {
                    throw new FormatException("track chunk " + t + " missing");
                }
                int end = pos + 8 + (int)U32(smf, pos + 4);
                if (end > smf.Length)
                {
                    throw new FormatException("track chunk " + t + " truncated");
                }
                ReadTrack(smf, pos + 8, end, events);
                pos = end;
            }

            var channels = events.Where(e => e.Channel >= 0).Select(e => e.Channel).Distinct().OrderBy(c => c).ToList();
            var text = new StringBuilder();
            text.AppendLine("; " + name + " から変換しました");
            text.AppendLine("timebase " + division);
            text.AppendLine("Main:");
            if (channels.Count > 1)
            {
                text.AppendLine("    alloctrack 0x" + ((1 << channels.Count) - 1).ToString("X4"));
                for (int i = 1; i < channels.Count; i++)
                {
                    text.AppendLine("    opentrack " + i + ", Track" + i);
                }
            }

            for (int i = 0; i < Math.Max(1, channels.Count); i++)
            {
                // テンポは先頭のトラックに入れます。
                var channel = channels.Count > 0 ? channels[i] : -1;
                var trackEvents = events.Where(e => e.Channel == channel || (i == 0 && e.Channel < 0))
                                        .OrderBy(e => e.Tick).ThenBy(e => e.Order);
                text.AppendLine("Track" + i + ":");
                long tick = 0;
                foreach (var e in trackEvents)
                {
                    if (e.Tick > tick)
                    {
                        text.AppendLine("    wait " + (e.Tick - tick));
                        tick = e.Tick;
                    }
                    text.AppendLine("    " + e.Text);
                }
                text.AppendLine("    fin");
            }
            return text.ToString();
        }

        /// <summary>
        /// トラックチャンクを読み、ノート、プログラムチェンジ、テンポをイベントにします。
        /// </summary>
        private static void ReadTrack(byte[] smf, int pos, int end, List<Event> events)
        {
            long tick = 0;
            int status = 0;
            var pending = new Dictionary<int, Queue<KeyValuePair<long, int>>>();
            var notes = new List<KeyValuePair<Event, int>>();
            while (pos < end)
            {
                tick += VarLen(smf, ref pos);
                if ((smf[pos] & 0x80) != 0)
                {
                    status = smf[pos++];
                }
                else if (status == 0)
                {
                    throw new FormatException("running status without status byte");
                }

                if (status == 0xFF)
                {
                    int type = smf[pos++];
                    int length = (int)VarLen(smf, ref pos);
                    if (type == 0x51 && length == 3)
                    {
                        var usPerQuarter = (smf[pos] << 16) | (smf[pos + 1] << 8) | smf[pos + 2];
                        var bpm = (int)Math.Round(60000000.0 / usPerQuarter);
                        events.Add(new Event { Tick = tick, Channel = -1, Text = "tempo " + bpm, Order = events.Count });
                    }
                    pos += length;
                    status = 0;
                    if (type == 0x2F)
                    {
                        break;
                    }
                    continue;
                }
                if (status == 0xF0 || status == 0xF7)
                {
                    pos += (int)VarLen(smf, ref pos);
                    status = 0;
                    continue;
                }

                int kind = status & 0xF0;
                int channel = status & 0x0F;
                int data1 = smf[pos++];
                int data2 = (kind == 0xC0 || kind == 0xD0) ? 0 : smf[pos++];
                int id = channel * 128 + data1;
                if (kind == 0x90 && data2 > 0)
                {
                    var e = new Event { Tick = tick, Channel = channel, Order = events.Count };
                    events.Add(e);
                    notes.Add(new KeyValuePair<Event, int>(e, data2));
                    if (!pending.ContainsKey(id))
                    {
                        pending[id] = new Queue<KeyValuePair<long, int>>();
                    }
                    pending[id].Enqueue(new KeyValuePair<long, int>(tick, notes.Count - 1));
                }
                else if ((kind == 0x80 || kind == 0x90) && pending.ContainsKey(id) && pending[id].Count > 0)
                {
                    var on = pending[id].Dequeue();
                    SetNote(notes[on.Value].Key, data1, notes[on.Value].Value, tick - on.Key);
                }
                else if (kind == 0xC0)
                {
                    events.Add(new Event { Tick = tick, Channel = channel, Text = "prg " + data1, Order = events.Count });
                }
            }

            // 終わらないノートはトラックの終わりまで鳴らします。
            foreach (var queue in pending)
            {
                foreach (var on in queue.Value)
                {
                    SetNote(notes[on.Value].Key, queue.Key % 128, notes[on.Value].Value, tick - on.Key);
                }
            }
        }

        private static void SetNote(Event e, int key, int velocity, long length)
        {
            var octave = key / 12 - 1;
            e.Text = _keyNames[key % 12] + (octave < 0 ? "m1" : octave.ToString()) + " " + velocity + ", " + length;
        }

        private static long VarLen(byte[] smf, ref int pos)
        {
            long value = 0;
            byte b;
            do
            {
                b = smf[pos++];
                value = (value << 7) | (uint)(b & 0x7F);
            }
            while ((b & 0x80) != 0);
            return value;
        }

        private static int U16(byte[] data, int pos)
        {
            return (data[pos] << 8) | data[pos + 1];
        }

        private static uint U32(byte[] data, int pos)
        {
            return (uint)((data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3]);
        }
    }
}
