// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。
// ボイスは WaveInfo が指す PCM16 データを線形補間で出力レートへリサンプルし、音量とパンをかけてミックスします。
// エフェクト、フィルタ、エンベロープはありません。

using System;
using System.Collections.Generic;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// ボイス（発音チャンネル）です。
    /// </summary>
    public class ChannelCafe
    {
        /// <summary>
        /// 1 ボイスのチャンネル数の上限です。
        /// </summary>
        private const int MaxChannelCount = 2;

        /// <summary>
        /// 開始してから音が出るまでのフレーム数です（実機で最初の 2 回の合成では音が出ないことに合わせています）。
        /// </summary>
        private const int StartLatencyFrames = 2;

        /// <summary>
        /// 開始されたボイスの一覧です（SoundSystemCafe.SyncRoot で保護します）。
        /// </summary>
        private static readonly List<ChannelCafe> _voices = new List<ChannelCafe>();

        private WaveInfo _waveInfo;
        private int _channelCount;
        private double _position;
        private double _played;
        private int _length;
        private int _latency;
        private bool _active;
        private bool _pause;
        private float _volume = 1.0f;
        private float _pitch = 1.0f;
        private float _pan;
        private PanMode _panMode = PanMode.Dual;
        private PanCurve _panCurve = PanCurve.Sqrt0DbClamp;

        /// <summary>
        /// ボイスを作成します。出力レートは合成時（AXSynthesize）のサンプリングレートです。
        /// </summary>
        public ChannelCafe(RendererType rendererType)
        {
        }

        /// <summary>
        /// 有効なボイスの数を取得します。
        /// </summary>
        internal static int ActiveCount
        {
            get
            {
                lock (SoundSystemCafe.SyncRoot)
                {
                    return _voices.Count;
                }
            }
        }

        /// <summary>
        /// 再生中（一時停止を含む）かどうかを取得します。
        /// </summary>
        public bool IsActive()
        {
            return _active;
        }

        /// <summary>
        /// 一時停止中かどうかを取得します。
        /// </summary>
        public bool IsPause()
        {
            return _pause;
        }

        /// <summary>
        /// 波形の再生を先頭から開始します。
        /// </summary>
        /// <param name="waveInfo">波形情報。</param>
        /// <param name="length">再生する長さ [波形のフレーム数]。0 ならデータの終わり（ループならいつまでも）まで再生します。</param>
        public void Start(WaveInfo waveInfo, int length)
        {
            lock (SoundSystemCafe.SyncRoot)
            {
                _waveInfo = waveInfo;
                _channelCount = 0;
                while (_channelCount < Math.Min(Math.Min(waveInfo.numChannels, waveInfo.channelParam.Length), MaxChannelCount) &&
                       waveInfo.channelParam[_channelCount].dataAddr != 0)
                {
                    _channelCount++;
                }

                _position = 0;
                _played = 0;
                _length = length;
                _latency = StartLatencyFrames;
                _pause = false;
                _active = _channelCount > 0 && waveInfo.loopEnd > 0;

                if (_active && !_voices.Contains(this))
                {
                    _voices.Add(this);
                }
            }
        }

        /// <summary>
        /// 一時停止または再開します。
        /// </summary>
        public void Pause(bool flag)
        {
            _pause = flag;
        }

        /// <summary>
        /// ノートオフします。エンベロープがないため、すぐに発音を終えます。
        /// </summary>
        public void NoteOff()
        {
            End();
        }

        /// <summary>
        /// 発音を止めます。
        /// </summary>
        public void Stop()
        {
            End();
        }

        /// <summary>
        /// ボイスを解放します。再び Start できます。
        /// </summary>
        public void FreeChannel()
        {
            End();
        }

        /// <summary>
        /// ユーザー音量（線形のゲイン、1.0 で等倍）を設定します。
        /// </summary>
        public void SetUserVolume(float volume)
        {
            _volume = volume;
        }

        /// <summary>
        /// ピッチ（再生速度の比、1.0 で等速）を設定します。
        /// </summary>
        public void SetPitch(float ratio)
        {
            _pitch = ratio;
        }

        /// <summary>
        /// パン（-1.0 左 … 0.0 中央 … +1.0 右）を設定します。
        /// </summary>
        public void SetPan(float pan)
        {
            _pan = pan;
        }

        /// <summary>
        /// パンモードを設定します。
        /// </summary>
        public void SetPanMode(PanMode panMode)
        {
            _panMode = panMode;
        }

        /// <summary>
        /// パンカーブを設定します。
        /// </summary>
        public void SetPanCurve(PanCurve panCurve)
        {
            _panCurve = panCurve;
        }

        /// <summary>
        /// すべてのボイスを止めます。
        /// </summary>
        internal static void StopAll()
        {
            lock (SoundSystemCafe.SyncRoot)
            {
                foreach (var voice in _voices.ToArray())
                {
                    voice.End();
                }
            }
        }

        /// <summary>
        /// すべてのボイスを mix（インターリーブのステレオ）に加算します。
        /// </summary>
        internal static void MixAll(double[] mix, int frameCount, int sampleRate)
        {
            lock (SoundSystemCafe.SyncRoot)
            {
                foreach (var voice in _voices.ToArray())
                {
                    voice.Mix(mix, frameCount, sampleRate);
                }
            }
        }

        /// <summary>
        /// 発音を終え、ボイスの一覧から外します。
        /// </summary>
        private void End()
        {
            lock (SoundSystemCafe.SyncRoot)
            {
                _active = false;
                _pause = false;
                _voices.Remove(this);
            }
        }

        /// <summary>
        /// このボイスを 1 フレーム分 mix に加算します。
        /// </summary>
        private unsafe void Mix(double[] mix, int frameCount, int sampleRate)
        {
            if (_pause)
            {
                return;
            }
            if (_latency > 0)
            {
                _latency--;
                return;
            }

            var gains = new double[_channelCount, 2];
            for (var c = 0; c < _channelCount; c++)
            {
                var position = _pan;
                if (_channelCount == 2 && _panMode == PanMode.Dual)
                {
                    position += c == 0 ? -1.0f : 1.0f;
                }
                GetPanGains(Math.Max(-1.0, Math.Min(1.0, position)), out gains[c, 0], out gains[c, 1]);
            }

            var step = (double)_waveInfo.sampleRate * _pitch / sampleRate;
            var loopStart = _waveInfo.loopStart;
            var loopEnd = _waveInfo.loopEnd;
            var looping = _waveInfo.loopFlag && loopStart < loopEnd;

            for (var i = 0; i < frameCount; i++)
            {
                var index = (long)_position;
                var fraction = _position - index;
                var next = index + 1 < loopEnd ? index + 1 : looping ? loopStart : -1;

                for (var c = 0; c < _channelCount; c++)
                {
                    var data = (short*)_waveInfo.channelParam[c].dataAddr;
                    double s0 = data[index];
                    double s1 = next >= 0 ? data[next] : 0;
                    var sample = (s0 + (s1 - s0) * fraction) * _volume;
                    mix[i * 2 + 0] += sample * gains[c, 0];
                    mix[i * 2 + 1] += sample * gains[c, 1];
                }

                _position += step;
                _played += step;
                if (_length > 0 && _played >= _length)
                {
                    End();
                    return;
                }

                while (_position >= loopEnd)
                {
                    if (!looping)
                    {
                        End();
                        return;
                    }
                    _position -= loopEnd - loopStart;
                }
            }
        }

        /// <summary>
        /// パンの位置からパンカーブにしたがって左右のゲインを求めます。
        /// </summary>
        private void GetPanGains(double pan, out double left, out double right)
        {
            var x = (pan + 1.0) / 2.0;
            double center;
            switch (_panCurve)
            {
                case PanCurve.SinCos:
                case PanCurve.SinCos0Db:
                case PanCurve.SinCos0DbClamp:
                    left = Math.Cos(x * Math.PI / 2);
                    right = Math.Sin(x * Math.PI / 2);
                    center = Math.Cos(Math.PI / 4);
                    break;

                case PanCurve.Linear:
                case PanCurve.Linear0Db:
                case PanCurve.Linear0DbClamp:
                    left = 1.0 - x;
                    right = x;
                    center = 0.5;
                    break;

                default:
                    left = Math.Sqrt(1.0 - x);
                    right = Math.Sqrt(x);
                    center = Math.Sqrt(0.5);
                    break;
            }

            switch (_panCurve)
            {
                case PanCurve.Sqrt0Db:
                case PanCurve.SinCos0Db:
                case PanCurve.Linear0Db:
                    left /= center;
                    right /= center;
                    break;

                case PanCurve.Sqrt0DbClamp:
                case PanCurve.SinCos0DbClamp:
                case PanCurve.Linear0DbClamp:
                    left = Math.Min(1.0, left / center);
                    right = Math.Min(1.0, right / center);
                    break;
            }
        }

        /// <summary>
        /// レンダラの種類（出力のサンプリングレート）です。
        /// </summary>
        public enum RendererType
        {
            k32Khz,
            k48Khz,
        }
    }
}
