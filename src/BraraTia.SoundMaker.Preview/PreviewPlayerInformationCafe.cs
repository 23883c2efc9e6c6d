/*
 * Holds the sound one preview player is playing and a player state that changes in two steps. A
 * writer records a pending state, and the change is applied and StateChanged raised through
 * PreviewManagerCafe's InvokeControl when there is one. Reading State on that control's thread
 * applies any pending change at once. Reads from other threads return the last applied state.
 */
using System;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビュープレイヤ情報
    /// </summary>
    public class PreviewPlayerInformationCafe
    {
        /// <summary>
        /// 状態(Enum)の変更を申請した際に呼び出される状態変更デリゲートの型
        /// </summary>
        private delegate void UpdateStateHandler();

        private PreviewPlayerCafe _target;
        private PreviewSoundCafe _sound;
        /// <summary>
        /// _state is the applied state that readers see; _nextState is the latest requested one,
        /// and the two differ only while an update is pending.
        /// </summary>
        private PreviewPlayerState _state;
        private PreviewPlayerState _nextState;

        /// <summary>
        /// Separate locks, so reading the sound never waits on a state update or the StateChanged
        /// handlers it runs.
        /// </summary>
        private object _soundLock = new object();
        private object _stateLock = new object();

        /// <summary>
        /// 状態が変更した場合に呼び出される状態変更イベント
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// プレビュープレイヤの初期化を行う
        /// </summary>
        /// <param name="target">対象となるプレビュープレイヤ</param>
        /// <param name="initStateType">初期状態</param>
        public PreviewPlayerInformationCafe(PreviewPlayerCafe target, PreviewPlayerState initStateType)
        {
            _target = target;
            _state = initStateType;
            _nextState = initStateType;
        }

        /// <summary>
        /// プレビュープレイヤ
        /// </summary>
        public PreviewPlayerCafe PreviewPlayer
        {
            get { return _target; }
        }

        /// <summary>
        /// 再生しているサウンド
        /// </summary>
        public PreviewSoundCafe Sound
        {
            get
            {
                lock (_soundLock)
                {
                    return _sound;
                }
            }
            set
            {
                lock (_soundLock)
                {
                    _sound = value;
                }
            }
        }

        /// <summary>
        /// 状態
        /// </summary>
        public PreviewPlayerState State
        {
            get 
            {
                lock (_stateLock)
                {
                    if (_state != _nextState)
                    {
                        // UpdateState returns early off the control's thread, so a pending change
                        // is applied here only on that thread; taking _stateLock again inside it
                        // works because C# locks are reentrant.
                        UpdateState();
                    }

                    return _state;
                }
            }
            set
            {
                // Compared against the pending value, not the applied one: with A applied, setting
                // B and then A again queues two updates, and both find _nextState equal to _state,
                // so no StateChanged is raised.
                if (value == _nextState) return;

                _nextState = value;

                // メインスレッド以外から呼ばれた場合はメインスレッドに変更
                if (PreviewManagerCafe.Instance.InvokeControl == null)
                {
                    // With no invoke control, the update runs at once on the caller's thread.
                    OnUpdateState();
                    return;
                }

                // BeginInvoke only queues the call, so the setter returns before the state is
                // applied and the event is raised.
                PreviewManagerCafe.Instance.InvokeControl.BeginInvoke(new UpdateStateHandler(OnUpdateState));
            }
        }

        /// <summary>
        /// 状態が変更した場合に呼び出される
        /// </summary>
        /// <param name="e">状態が変更されたときに Raise(発生させる)イベントのデータを格納するクラス</param>
        protected virtual void OnStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        /// <summary>
        /// 状態を更新する
        /// </summary>
        private void OnUpdateState()
        {
            lock (_stateLock)
            {
                // A getter or an earlier queued call may already have applied this state; in that
                // case nothing is raised.
                if (_nextState == _state) return;

                _state = _nextState;
                // Raised while _stateLock is held, so handlers run inside the lock.
                OnStateChanged(new EventArgs());
            }
        }

        /// <summary>
        /// 状態を更新する
        /// </summary>
        public void UpdateState()
        {
            // Off the control's thread this does nothing, and the pending change waits for the
            // call queued by the setter.
            if (PreviewManagerCafe.Instance.InvokeControl != null && PreviewManagerCafe.Instance.InvokeControl.InvokeRequired)
            {
                return;
            }

            OnUpdateState();
        }
    }
}
