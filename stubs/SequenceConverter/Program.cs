// Stand-in: 外部ツール LORVELIN_SequenceConverter.exe (テキストシーケンスをバイナリシーケンスに変換) の代替です。
// 書式は README の「Sequence formats (text and binary)」を参照してください。

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LORVELIN.SequenceConverter
{
    /// <summary>
    /// テキストシーケンスをバイナリシーケンスに変換するコマンドです。(使い方: -o OUT IN)
    /// </summary>
    public static class Program
    {
        private static readonly string[] _keyNames = { "cn", "cs", "dn", "ds", "en", "fn", "fs", "gn", "gs", "an", "as", "bn" };

        private static readonly List<byte> _data = new List<byte>();
        private static readonly Dictionary<string, int> _labels = new Dictionary<string, int>();
        private static readonly List<string> _labelOrder = new List<string>();
        private static readonly List<Tuple<int, string, string>> _fixups = new List<Tuple<int, string, string>>();
        private static int _timebase = 48;
        private static string _location = string.Empty;

        public static int Main(string[] args)
        {
            if (args.Length != 3 || args[0] != "-o")
            {
                Console.Error.WriteLine("usage: LORVELIN_SequenceConverter -o OUT IN");
                return 2;
            }

            try
            {
                var includes = new HashSet<string>();
                Compile(args[2], includes);

                foreach (var fixup in _fixups)
                {
                    _location = fixup.Item3;
                    if (!_labels.ContainsKey(fixup.Item2))
                    {
                        throw new FormatException("undefined label '" + fixup.Item2 + "'");
                    }
                    PutU32(fixup.Item1, (uint)_labels[fixup.Item2]);
                }

                File.WriteAllBytes(args[1], Link());
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(_location + "error: " + e.Message);
                return 1;
            }
        }

        /// <summary>
        /// ファイルを１行ずつ翻訳します。#include は取り込んだファイルの位置から探します。
        /// </summary>
        private static void Compile(string path, HashSet<string> includes)
        {
            var fullPath = Path.GetFullPath(path);
            if (!includes.Add(fullPath))
            {
                throw new FormatException("recursive include '" + path + "'");
            }

            var lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                _location = path + "(" + (i + 1) + "): ";
                var line = lines[i];
                var comment = line.IndexOf(';');
                if (comment >= 0)
                {
                    line = line.Substring(0, comment);
                }
                line = line.Trim();

                if (line.StartsWith("#include"))
                {
                    var name = line.Substring(8).Trim().Trim('"');
                    Compile(Path.Combine(Path.GetDirectoryName(fullPath), name), includes);
                    continue;
                }

                var colon = line.IndexOf(':');
                if (colon >= 0)
                {
                    var label = line.Substring(0, colon).Trim();
                    if (!IsName(label) || _labels.ContainsKey(label))
                    {
                        throw new FormatException("bad or duplicate label '" + label + "'");
                    }
                    _labels[label] = _data.Count;
                    _labelOrder.Add(label);
                    line = line.Substring(colon + 1).Trim();
                }

                if (line.Length > 0)
                {
                    Command(line);
                }
            }
            includes.Remove(fullPath);
        }

        /// <summary>
        /// コマンド１つを翻訳します。
        /// </summary>
        private static void Command(string line)
        {
            var space = line.IndexOfAny(new[] { ' ', '\t' });
            var name = space < 0 ? line : line.Substring(0, space);
            var args = space < 0 ? new string[0] : line.Substring(space).Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

            switch (name)
            {
                case "timebase":
                    _timebase = Number(args, 0, 1, 0xFFFF, 1);
                    return;
                case "wait":
                    _data.Add(0x80);
                    AddU32((uint)Number(args, 0, 0, int.MaxValue, 1));
                    return;
                case "prg":
                    _data.Add(0x81);
                    _data.Add((byte)Number(args, 0, 0, 127, 1));
                    return;
                case "opentrack":
                    Count(args, 2);
                    _data.Add(0x88);
                    _data.Add((byte)Number(args, 0, 1, 15, 2));
                    _fixups.Add(Tuple.Create(_data.Count, args[1], _location));
                    AddU32(0);
                    return;
                case "tempo":
                    _data.Add(0xE1);
                    AddU16(Number(args, 0, 1, 1023, 1));
                    return;
                case "alloctrack":
                    _data.Add(0xFE);
                    AddU16(Number(args, 0, 1, 0xFFFF, 1));
                    return;
                case "fin":
                    Count(args, 0);
                    _data.Add(0xFF);
                    return;
            }

            var key = Key(name);
            if (key < 0)
            {
                throw new FormatException("unknown command '" + name + "'");
            }
            Count(args, 2);
            _data.Add((byte)key);
            _data.Add((byte)Number(args, 0, 0, 127, 2));
            AddU32((uint)Number(args, 1, 0, int.MaxValue, 2));
        }

        /// <summary>
        /// 音名 (cn4, fs3, gnm1 など) をキー番号 (cn4 = 60) にします。音名でなければ -1 を返します。
        /// </summary>
        private static int Key(string name)
        {
            if (name.Length < 3)
            {
                return -1;
            }
            var index = Array.IndexOf(_keyNames, name.Substring(0, 2));
            var octaveText = name.Substring(2).Replace("m", "-");
            int octave;
            if (index < 0 || !int.TryParse(octaveText, out octave))
            {
                return -1;
            }
            var key = (octave + 1) * 12 + index;
            if (key < 0 || 127 < key)
            {
                throw new FormatException("key out of range '" + name + "'");
            }
            return key;
        }

        private static void Count(string[] args, int count)
        {
            if (args.Length != count)
            {
                throw new FormatException(count + " argument(s) expected");
            }
        }

        private static int Number(string[] args, int index, int min, int max, int count)
        {
            Count(args, count);
            var text = args[index];
            int value;
            bool ok = text.StartsWith("0x")
                ? int.TryParse(text.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out value)
                : int.TryParse(text, out value);
            if (!ok || value < min || max < value)
            {
                throw new FormatException("bad number '" + text + "' (" + min + ".." + max + ")");
            }
            return value;
        }

        private static bool IsName(string text)
        {
            if (text.Length == 0 || char.IsDigit(text[0]))
            {
                return false;
            }
            foreach (var c in text)
            {
                if (!(char.IsLetterOrDigit(c) || c == '_'))
                {
                    return false;
                }
            }
            return true;
        }

        private static void AddU16(int value)
        {
            _data.Add((byte)(value >> 8));
            _data.Add((byte)value);
        }

        private static void AddU32(uint value)
        {
            _data.Add((byte)(value >> 24));
            _data.Add((byte)(value >> 16));
            _data.Add((byte)(value >> 8));
            _data.Add((byte)value);
        }

        private static void PutU32(int position, uint value)
        {
            _data[position + 0] = (byte)(value >> 24);
            _data[position + 1] = (byte)(value >> 16);
            _data[position + 2] = (byte)(value >> 8);
            _data[position + 3] = (byte)value;
        }

        /// <summary>
        /// ヘッダとラベル表をコマンド列の前に付けます。
        /// </summary>
        private static byte[] Link()
        {
            var table = new List<byte>();
            foreach (var label in _labelOrder)
            {
                var offset = _labels[label];
                var name = Encoding.ASCII.GetBytes(label);
                table.AddRange(new[] { (byte)(offset >> 24), (byte)(offset >> 16), (byte)(offset >> 8), (byte)offset, (byte)name.Length });
                table.AddRange(name);
            }
            while (table.Count % 4 != 0)
            {
                table.Add(0);
            }

            var dataOffset = 16 + table.Count;
            var size = dataOffset + _data.Count;
            var file = new List<byte>(Encoding.ASCII.GetBytes("FSEQ"));
            file.AddRange(new[] { (byte)(size >> 24), (byte)(size >> 16), (byte)(size >> 8), (byte)size });
            file.AddRange(new[] { (byte)(_timebase >> 8), (byte)_timebase, (byte)(_labelOrder.Count >> 8), (byte)_labelOrder.Count });
            file.AddRange(new[] { (byte)(dataOffset >> 24), (byte)(dataOffset >> 16), (byte)(dataOffset >> 8), (byte)dataOffset });
            file.AddRange(table);
            file.AddRange(_data);
            return file.ToArray();
        }
    }
}
