// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。
// サウンドスレッドは 3 ms ごとにフレーム処理と合成を行い、出力は捨てます（出力デバイスはありません）。

using System;
using System.Diagnostics;
using System.Threading;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// サウンドシステム（サウンドスレッド、フレーム処理、ボイス管理）です。
    /// </summary>
    public static class SoundSystemCafe
    {
        /// <summary>
        /// サウンドスレッドの合成のサンプリングレート [Hz] です。
        /// </summary>
        private const int ThreadSampleRate = 32000;

        /// <summary>
        /// サウンドスレッドが遅れたときに取り戻す上限 [ms] です。
        /// </summary>
        private const int MaxCatchUpMsec = 100;

        /// <summary>
        /// サウンドスレッドと共有するロック（再入可能）です。
        /// </summary>
        internal static readonly object SyncRoot = new object();

        private static Thread _thread;
        private static volatile bool _running;
        private static bool _paused;

        /// <summary>
        /// フレーム処理（1 フレーム = MSEC_PER_FRAME）のたびに発生します。シーケンサが購読します。
        /// </summary>
        internal static event Action FrameProcessing;

        /// <summary>
        /// サウンドシステムを初期化し、サウンドスレッドを開始します。
        /// </summary>
        public static void InitSoundSystem(int arg1, int arg2)
        {
            if (_thread != null)
            {
                return;
            }

            _paused = false;
            _running = true;
            _thread = new Thread(ThreadMain) { IsBackground = true, Name = "SoundThread" };
            _thread.Start();
        }

        /// <summary>
        /// サウンドスレッドを止め、すべてのボイスを停止します。
        /// </summary>
        public static void ShutdownSoundSystem()
        {
            if (_thread != null)
            {
                _running = false;
                _thread.Join();
                _thread = null;
            }
            StopAllVoices();
        }

        /// <summary>
        /// 再生中のすべてのボイスを停止します。
        /// </summary>
        public static void StopAllVoices()
        {
            ChannelCafe.StopAll();
        }

        /// <summary>
        /// サウンドスレッドを一時停止または再開します。戻った後はスレッドはフレームを処理しません。
        /// </summary>
        public static void SoundThreadPause(bool pause)
        {
            lock (SyncRoot)
            {
                _paused = pause;
            }
        }

        /// <summary>
        /// シーケンスプレイヤーを 1 フレーム進めます。
        /// </summary>
        public static void SoundFrameProcess()
        {
            lock (SyncRoot)
            {
                FrameProcessing?.Invoke();
            }
        }

        /// <summary>
        /// 有効なボイスの数を取得します。
        /// </summary>
        public static int GetActiveVoiceCount()
        {
            return ChannelCafe.ActiveCount;
        }

        /// <summary>
        /// サウンドスレッドをロックします（同じスレッドから再入できます）。
        /// </summary>
        public static void LockSoundThread()
        {
            Monitor.Enter(SyncRoot);
        }

        /// <summary>
        /// サウンドスレッドのロックを解除します。
        /// </summary>
        public static void UnlockSoundThread()
        {
            Monitor.Exit(SyncRoot);
        }

        /// <summary>
        /// 実時間の MSEC_PER_FRAME ごとにフレーム処理と合成を行います。
        /// </summary>
        private static void ThreadMain()
        {
            var buffer = new short[Global.CHANNEL_COUNT * Global.MSEC_PER_FRAME * ThreadSampleRate / 1000];
            var watch = Stopwatch.StartNew();
            long next = 0;

            while (_running)
            {
                var now = watch.ElapsedMilliseconds;
                if (now < next)
                {
                    Thread.Sleep(1);
                    continue;
                }

                next = now - next > MaxCatchUpMsec ? now : next + Global.MSEC_PER_FRAME;

                lock (SyncRoot)
                {
                    if (!_paused)
                    {
                        SoundFrameProcess();
                        Global.AXSynthesize(buffer, ThreadSampleRate);
                    }
                }
            }
        }
    }
}
