// Stand-in: Cafe サウンドランタイムのシーケンスプレイヤー (BraraTia.SoundRuntime.SequenceSoundPlayerCafe) の代替です。
// LORVELIN_SequenceConverter の代替が作るバイナリシーケンスを、SoundSystemCafe のフレーム処理ごとに進めます。

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// バイナリシーケンスを再生するシーケンサです。ノートごとにコールバックを呼び、長さの後にノートオフします。
    /// </summary>
    public class SequenceSoundPlayerCafe
    {
        private const int TrackCount = 16;
        private const int VariableCount = 16;
        private const int DefaultTempo = 120;

        private static readonly short[] _globalVariables = new short[VariableCount];

        private readonly short[] _localVariables = new short[VariableCount];
        private readonly short[,] _trackVariables = new short[TrackCount, VariableCount];
        private readonly Track[] _tracks = new Track[TrackCount];
        private readonly List<Note> _notes = new List<Note>();

        private byte[] _data = new byte[0];
        private int _timebase = 48;
        private int _tempo = DefaultTempo;
        private long _tick;
        private double _tickPosition;
        private bool _opened;

        private uint _trackFlags = 1;
        private NoteOnCallback _callback;
        private object _userData;
        private float _volume = 1.0f;
        private int _channelPriority;

        private bool _active;
        private bool _paused;
        private bool _finished;

        /// <summary>
        /// トラックの再生位置です。
        /// </summary>
        private class Track
        {
            public int Position;
            public long NextTick;
            public int Program;
            public bool Finished;
        }

        /// <summary>
        /// 鳴っているノートです。
        /// </summary>
        private class Note
        {
            public ChannelCafe Channel;
            public long OffTick;
        }

        /// <summary>
        /// プレイヤーを止め、ローカル変数とトラック変数を 0 に戻します。
        /// </summary>
        public void Initialize()
        {
            Stop();
            Array.Clear(_localVariables, 0, _localVariables.Length);
            Array.Clear(_trackVariables, 0, _trackVariables.Length);
        }

        /// <summary>
        /// 使うトラック (ビット i = トラック i) とノートオンのコールバックを設定します。
        /// </summary>
        public void Setup(uint trackFlags, NoteOnCallback callback, object userData)
        {
            _trackFlags = trackFlags;
            _callback = callback;
            _userData = userData;
        }

        /// <summary>
        /// シーケンスを設定します。トラック 0 はデータ開始位置から startOffset の位置から始まります。
        /// </summary>
        public void SetSeqData(IntPtr seqData, IntPtr[] banks, IntPtr[] waves, bool[] active, int startOffset)
        {
            SoundSystemCafe.LockSoundThread();
            try
            {
                var size = (int)SeqFileReaderCafe.ReadU32(seqData, 4);
                var dataOffset = (int)SeqFileReaderCafe.ReadU32(seqData, 12);
                _timebase = SeqFileReaderCafe.ReadU16(seqData, 8);
                _data = new byte[size - dataOffset];
                Marshal.Copy(seqData + dataOffset, _data, 0, _data.Length);

                Array.Clear(_tracks, 0, _tracks.Length);
                _tracks[0] = new Track { Position = startOffset };
                _tempo = DefaultTempo;
                _tick = 0;
                _tickPosition = 0;
                _finished = false;
            }
            finally
            {
                SoundSystemCafe.UnlockSoundThread();
            }
        }

        /// <summary>
        /// 以後のノートの音量 (1.0 = 等倍) を設定します。
        /// </summary>
        public void SetVolume(float volume)
        {
            _volume = volume;
        }

        /// <summary>
        /// チャンネルの優先度を設定します。(ボイス数に上限がないため発音には影響しません)
        /// </summary>
        public void SetChannelPriority(int priority)
        {
            _channelPriority = priority;
        }

        /// <summary>
        /// 再生を開始します。
        /// </summary>
        public void Start()
        {
            SoundSystemCafe.LockSoundThread();
            try
            {
                SoundSystemCafe.FrameProcessing -= OnFrame;
                SoundSystemCafe.FrameProcessing += OnFrame;
                _active = true;
                _paused = false;
            }
            finally
            {
                SoundSystemCafe.UnlockSoundThread();
            }
        }

        /// <summary>
        /// 再生を一時停止または再開します。鳴っているノートも一時停止します。
        /// </summary>
        public void Pause(bool flag)
        {
            SoundSystemCafe.LockSoundThread();
            try
            {
                _paused = flag;
                foreach (var note in _notes)
                {
                    note.Channel.Pause(flag);
                }
            }
            finally
            {
                SoundSystemCafe.UnlockSoundThread();
            }
        }

        /// <summary>
        /// 再生を停止し、鳴っているノートを止めます。
        /// </summary>
        public void Stop()
        {
            SoundSystemCafe.LockSoundThread();
            try
            {
                SoundSystemCafe.FrameProcessing -= OnFrame;
                foreach (var note in _notes)
                {
                    note.Channel.Stop();
                }
                _notes.Clear();
                _active = false;
                _paused = false;
            }
            finally
            {
                SoundSystemCafe.UnlockSoundThread();
            }
        }

        public bool IsActive()
        {
            return _active;
        }

        public bool IsPause()
        {
            return _paused;
        }

        /// <summary>
        /// すべてのトラックが終わり、すべてのノートをノートオフしたかを取得します。
        /// </summary>
        public bool IsPlayFinished()
        {
            return _finished;
        }

        public short GetLocalVariable(int varNo)
        {
            return _localVariables[varNo];
        }

        public void SetLocalVariable(int varNo, short value)
        {
            _localVariables[varNo] = value;
        }

        public short GetTrackVariable(int trackNo, int varNo)
        {
            return _trackVariables[trackNo, varNo];
        }

        public void SetTrackVariable(int trackNo, int varNo, short value)
        {
            _trackVariables[trackNo, varNo] = value;
        }

        public static short GetGlobalVariable(int varNo)
        {
            return _globalVariables[varNo];
        }

        public static void SetGlobalVariable(int varNo, short value)
        {
            _globalVariables[varNo] = value;
        }

        /// <summary>
        /// 1 フレーム (MSEC_PER_FRAME) 分のティックを処理します。サウンドスレッドのロック内で呼ばれます。
        /// </summary>
        private void OnFrame()
        {
            if (!_active || _paused)
            {
                return;
            }

            while (_tick <= _tickPosition && !_finished)
            {
                ProcessTick();
                _tick++;
            }
            _tickPosition += (double)_tempo * _timebase * Global.MSEC_PER_FRAME / 60000.0;

            if (_finished)
            {
                SoundSystemCafe.FrameProcessing -= OnFrame;
                _active = false;
            }
        }

        /// <summary>
        /// 1 ティックを処理します。長さの過ぎたノートを止めてから、各トラックのコマンドを実行します。
        /// </summary>
        private void ProcessTick()
        {
            foreach (var note in _notes.FindAll(n => n.OffTick <= _tick))
            {
                note.Channel.NoteOff();
                _notes.Remove(note);
            }

            bool running;
            do
            {
                _opened = false;
                running = false;
                foreach (var track in _tracks)
                {
                    while (track != null && !track.Finished && track.NextTick <= _tick)
                    {
                        Execute(track);
                    }
                    running |= track != null && !track.Finished;
                }
            }
            while (_opened);

            _finished = !running && _notes.Count == 0;
        }

        /// <summary>
        /// トラックのコマンドを 1 つ実行します。
        /// </summary>
        private void Execute(Track track)
        {
            if (track.Position >= _data.Length)
            {
                track.Finished = true;
                return;
            }

            var command = _data[track.Position++];
            if (command < 0x80)
            {
                var info = new NoteOnInfo { prgNo = track.Program, key = command, velocity = _data[track.Position], volume = _volume };
                var length = ReadU32(track.Position + 1);
                track.Position += 5;
                var channel = _callback == null ? null : _callback(IntPtr.Zero, 0, ref info, _userData);
                if (channel != null)
                {
                    _notes.Add(new Note { Channel = channel, OffTick = _tick + length });
                }
                return;
            }

            switch (command)
            {
                case 0x80: // wait
                    track.NextTick = _tick + ReadU32(track.Position);
                    track.Position += 4;
                    break;
                case 0x81: // prg
                    track.Program = _data[track.Position++];
                    break;
                case 0x88: // opentrack
                    var trackNo = _data[track.Position];
                    if (((_trackFlags >> trackNo) & 1) != 0 && _tracks[trackNo] == null)
                    {
                        _tracks[trackNo] = new Track { Position = (int)ReadU32(track.Position + 1), NextTick = _tick };
                        _opened = true;
                    }
                    track.Position += 5;
                    break;
                case 0xE1: // tempo
                    _tempo = (_data[track.Position] << 8) | _data[track.Position + 1];
                    track.Position += 2;
                    break;
                case 0xFE: // alloctrack (Setup で済んでいるので読み飛ばします)
                    track.Position += 2;
                    break;
                default: // fin
                    track.Finished = true;
                    break;
            }
        }

        private uint ReadU32(int position)
        {
            return (uint)((_data[position] << 24) | (_data[position + 1] << 16) | (_data[position + 2] << 8) | _data[position + 3]);
        }
    }
}
