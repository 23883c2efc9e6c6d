/*
 * Base for periodic watchers: a thread-pool timer calls OnTimer every Period milliseconds while
 * IsSynchronized is true. The timer starts stopped and runs only after Reset, which rereads Period
 * each time. A flag skips a tick while the previous one is still running. Exceptions from OnTimer
 * are swallowed so that the next tick tries again.
 */
using System;
using System.Threading;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// 一定周期で監視処理を行うクラスの基底クラス
    /// </summary>
    public abstract class PreviewWatcherCafe : IDisposable
    {
        private readonly Timer _timer;
        private int _running;

        /// <summary>
        /// 停止した状態の監視オブジェクトを生成する(Reset で開始する)
        /// </summary>
        protected PreviewWatcherCafe()
        {
            // Both the due time and the period are Infinite, so nothing fires until Reset.
            _timer = new Timer(OnTimerInternal, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// タイマ周期(ミリ秒)を取得する
        /// </summary>
        protected abstract int Period { get; }

        /// <summary>
        /// 監視を行う状態かどうかを取得する
        /// </summary>
        protected abstract bool IsSynchronized { get; }

        /// <summary>
        /// タイマイベント発火時に呼ばれる
        /// </summary>
        /// <param name="state">状態</param>
        protected abstract void OnTimer(object state);

        /// <summary>
        /// 現在の周期でタイマを最初から開始し直す
        /// </summary>
        public void Reset()
        {
            int period = Period;
            // A Period of zero or less stops the timer instead of starting it.
            _timer.Change(period > 0 ? period : Timeout.Infinite, period > 0 ? period : Timeout.Infinite);
        }

        /// <summary>
        /// タイマを止めてリソースを解放する
        /// </summary>
        public virtual void Dispose()
        {
            _timer.Dispose();
        }

        /// <summary>
        /// 同期中のときだけ OnTimer を呼ぶ(前回の処理が終わっていなければ飛ばす)
        /// </summary>
        private void OnTimerInternal(object state)
        {
            // Callbacks can overlap when OnTimer runs longer than Period; a callback that finds
            // the flag already at 1 returns at once.
            if (Interlocked.Exchange(ref _running, 1) != 0)
            {
                return;
            }

            try
            {
                if (IsSynchronized)
                {
                    OnTimer(state);
                }
            }
            catch (Exception)
            {
                // 監視中の一時的な失敗(停止直後のサウンドなど)は次の周期に任せる
            }
            finally
            {
                // The flag is cleared in finally, so an exception does not block every later tick.
                Interlocked.Exchange(ref _running, 0);
            }
        }
    }
}
