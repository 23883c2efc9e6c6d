/*
 * Runs one preview player as a state machine. BasePlayer forwards play, pause, stop, variable and
 * parameter calls to its current PlayerState; PCPlayer builds states that drive a local
 * PreviewSoundCafe, and ViewerPlayer builds states that send commands to MCSSound by player index.
 * After construction the state object is replaced only in ChangeState, which follows the state
 * reported by PreviewPlayerInformationCafe, so a command shows as a new state once that report
 * arrives. Repeat play sits on top in RepeatInvoker: when Playing or Paused ends in Stopped, a
 * one-shot timer restarts playback after RepeatPlayInterval, and during that wait the player
 * reports the requested state instead of the real one.
 */
using System;

using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundMaker.Preview.MCS;

namespace BraraTia.SoundMaker.Preview
{
    public partial class PreviewPlayerCafe
    {
        /// <summary>
        /// Carries the state a player moved to; the Stopped initializer is always overwritten by
        /// the constructor.
        /// </summary>
        protected class PlayerStateEventArgs : EventArgs
        {
            private PreviewPlayerState _newState = PreviewPlayerState.Stopped;

            public PlayerStateEventArgs(PreviewPlayerState newState)
            {
                _newState = newState;
            }

            public PreviewPlayerState NewState
            {
                get
                {
                    return _newState;
                }
            }
        }

        /// <summary>
        /// Base of both player kinds. It owns the current PlayerState, the
        /// PreviewPlayerInformationCafe that reports state changes, the sound being previewed and
        /// the RepeatInvoker; subclasses supply only the state factory and Type.
        /// </summary>
        protected abstract class BasePlayer : IDisposable
        {
            private delegate void RepeatEventHandler();

            /// <summary>
            /// Keeps the repeat mode apart from the real player state: State holds what the user
            /// asked for (Playing, Paused or Stopped), and Waiting is true between a finished pass
            /// and its timed restart. BasePlayer cancels a pending restart by replacing the whole
            /// object through ResetRepeatPlayer.
            /// </summary>
            private class RepeatInvoker
            {
                /// <summary>
                /// Disabled while repeat is off; turning repeat on maps it to Stopped.
                /// </summary>
                private PreviewPlayerState _state = PreviewPlayerState.Disabled;

                private bool _enabled;

                private bool _waiting;

                private System.Threading.Timer _repeatTimer = null;

                private RepeatEventHandler _handler = null;

                public RepeatInvoker(RepeatEventHandler handler)
                {
                    if (null == handler)
                    {
                        throw new ArgumentNullException("handler");
                    }

                    _handler = handler;

                    // Due time and period of -1 create the timer idle; it fires only after Invoke
                    // calls Change.
                    _repeatTimer = new System.Threading.Timer(OnTimer, null, -1, -1);
                }

                public bool Enabled
                {
                    get
                    {
                        return _enabled;
                    }
                    set
                    {
                        if (value == _enabled)
                        {
                            return;
                        }

                        _enabled = value;

                        // Turning repeat off forgets the requested state; turning it on starts
                        // from Stopped unless a requested state was already written.
                        if (false == value)
                        {
                            _state = PreviewPlayerState.Disabled;
                        }
                        else
                        {
                            if (PreviewPlayerState.Disabled == _state)
                            {
                                _state = PreviewPlayerState.Stopped;
                            }
                        }
                    }
                }

                /// <summary>
                /// Written without checks; BasePlayer sets the requested state here directly.
                /// </summary>
                public PreviewPlayerState State
                {
                    get
                    {
                        return _state;
                    }
                    set
                    {
                        _state = value;
                    }
                }

                /// <summary>
                /// Reported only while repeat is on, so a flag left on a disabled invoker is
                /// hidden.
                /// </summary>
                public bool Waiting
                {
                    get
                    {
                        if (false == Enabled)
                        {
                            return false;
                        }

                        return _waiting;
                    }
                }

                /// <summary>
                /// During the wait, play is allowed whenever repeat is on, whatever state was
                /// requested.
                /// </summary>
                public bool CanPlay
                {
                    get
                    {
                        return Enabled;
                    }
                }

                public bool CanPause
                {
                    get
                    {
                        switch (_state)
                        {
                            case PreviewPlayerState.Playing:
                            case PreviewPlayerState.Paused:
                                {
                                    return true;
                                }
                            default:
                                {
                                    return false;
                                }
                        }
                    }
                }

                public bool CanStop
                {
                    get
                    {
                        switch (_state)
                        {
                            case PreviewPlayerState.Playing:
                            case PreviewPlayerState.Paused:
                                {
                                    return true;
                                }
                            default:
                                {
                                    return false;
                                }
                        }
                    }
                }

                /// <summary>
                /// True when the requested state is Playing or Paused, meaning a pass that ends
                /// should be restarted.
                /// </summary>
                public bool Repeat
                {
                    get
                    {
                        switch (_state)
                        {
                            case PreviewPlayerState.Playing:
                            case PreviewPlayerState.Paused:
                                {
                                    return true;
                                }
                            default:
                                {
                                    return false;
                                }
                        }
                    }
                }

                /// <summary>
                /// Runs on a thread-pool thread when the one-shot timer fires. Nothing happens if
                /// repeat was turned off in the meantime or no InvokeControl exists, and in the
                /// second case Waiting stays true; otherwise OnRepeat is handed to
                /// InvokeControl.Invoke.
                /// </summary>
                private void OnTimer(object state)
                {
                    if (false == Enabled)
                    {
                        return;
                    }

                    if (null == PreviewManagerCafe.Instance.InvokeControl)
                    {
                        return;
                    }

                    PreviewManagerCafe.Instance.InvokeControl.Invoke(new RepeatEventHandler(OnRepeat));
                }

                /// <summary>
                /// Waiting is cleared before the player's handler runs, so inside the handler
                /// BasePlayer.State reports the real state again.
                /// </summary>
                private void OnRepeat()
                {
                    _waiting = false;

                    _handler();
                }

                /// <summary>
                /// Called by ChangeState when a pass ends and ignored unless the requested state is
                /// Playing or Paused. It schedules a single restart RepeatPlayInterval milliseconds
                /// later (1000 ms); calling it again before then only moves the due time.
                /// </summary>
                public void Invoke()
                {
                    if (false == Repeat)
                    {
                        return;
                    }

                    _waiting = true;
                    _repeatTimer.Change(RepeatPlayInterval, -1);
                }

                /// <summary>
                /// Disposes the timer; ResetRepeatPlayer disables the invoker first, so a callback
                /// already under way returns early in OnTimer.
                /// </summary>
                public void Dispose()
                {
                    _repeatTimer.Dispose();
                }
            }

            private PreviewPlayerCafe _parent;

            private PreviewSoundCafe _sound;

            /// <summary>
            /// Kept even without a sound object: a ViewerPlayer only gets the name, set by
            /// SwitchPlayer.
            /// </summary>
            private string _soundName = string.Empty;

            private PlayerState _state;

            private PreviewPlayerInformationCafe _information;

            /// <summary>
            /// Created last in Initialize; State, CanPlay and the other getters read it, so they
            /// cannot be used while construction is still running.
            /// </summary>
            private RepeatInvoker _repeatInvoker = null;

            /// <summary>
            /// Initialize calls the virtual DefaultInitialState and CreateNewState from here,
            /// before a subclass constructor body runs, so overrides must not rely on subclass
            /// fields.
            /// </summary>
            protected BasePlayer(PreviewPlayerCafe parent)
            {
                if (null == parent)
                {
                    throw new ArgumentNullException("parent");
                }

                _parent = parent;

                Initialize(DefaultInitialState);
            }

            protected BasePlayer(PreviewPlayerCafe parent, PreviewPlayerState initState)
            {
                if (null == parent)
                {
                    throw new ArgumentNullException("parent");
                }

                _parent = parent;

                Initialize(initState);
            }

            public PreviewSoundCafe Sound
            {
                get
                {
                    return _sound;
                }
                // Switching the sound stops playback, disposes the previous sound, hands the new
                // one to the information object, updates SoundName and resets the reported state
                // to Disabled (no sound) or Stopped. The player owns the sound: the old one is
                // disposed here, the current one in Dispose.
                set
                {
                    if (value == _sound)
                    {
                        return;
                    }

                    //波形差し替え

                    Stop();

                    // Reached only after Stop, so the current state can still stop the old sound
                    // before it is disposed.
                    if (null != _sound)
                    {
                        _sound.Dispose();
                    }

                    _sound = value;

                    //ステート交換
                    _information.Sound = value;

                    if (null == _sound)
                    {
                        SoundName = string.Empty;
                    }
                    else
                    {
                        SoundName = _sound.Name;
                    }

                    ResetState();
                }
            }

            public string SoundName
            {
                get
                {
                    return _soundName;
                }
                set
                {
                    // Null and empty both become string.Empty, so readers never see null.
                    _soundName = string.IsNullOrEmpty(value) ? string.Empty : value;
                }
            }

            public PreviewPlayerState State
            {
                get
                {
                    // During the wait between passes the requested repeat state is reported: a
                    // pass ends while Playing, the real state becomes Stopped, yet State keeps
                    // returning Playing until the restart or a Stop.
                    if (_repeatInvoker.Waiting)
                    {
                        return _repeatInvoker.State;
                    }

                    if (null == _state)
                    {
                        throw new ApplicationException("invalid player state");
                    }

                    return _state.Type;
                }
            }

            public bool Repeat
            {
                get
                {
                    return _repeatInvoker.Enabled;
                }
                set
                {
                    if (value == _repeatInvoker.Enabled)
                    {
                        return;
                    }

                    // Read before ResetRepeatPlayer, which replaces the invoker and clears
                    // Waiting.
                    bool isWaiting = _repeatInvoker.Waiting;
                    PreviewPlayerState oldState = _repeatInvoker.State;

                    ResetRepeatPlayer();

                    _repeatInvoker.Enabled = value;

                    // Turning repeat on starts from the real state, so a player already playing
                    // counts as Playing and will restart after the current pass.
                    if (value)
                    {
                        _repeatInvoker.State = _state.Type;
                    }
                    else if (isWaiting)
                    {
                        if (oldState == PreviewPlayerState.Playing)
                        {
                            if (PreviewPlayerState.Stopped != _information.State)
                            {
                                _state.Stop();
                            }
                            else if (null != PlayerStateChanged)
                            {
                                PlayerStateChanged(this, new EventArgs());
                            }
                        }
                    }

                    OnRepeatChanged(new EventArgs());
                }
            }

            public PreviewPlayerInformationCafe Information
            {
                get
                {
                    return _information;
                }
            }

            public bool Enabled
            {
                get
                {
                    // Reads State, which may come from the repeat invoker while waiting.
                    return PreviewPlayerState.Disabled != State;
                }
                // Moves the information object to Stopped or Disabled, then aligns the internal
                // state through ChangeState, which does nothing if the type already matches.
                set
                {
                    if (value == Enabled)
                    {
                        return;
                    }

                    if (value)
                    {
                        if (PreviewPlayerState.Stopped == _information.State)
                        {
                            return;
                        }

                        _information.State = PreviewPlayerState.Stopped;
                    }
                    else
                    {
                        if (PreviewPlayerState.Disabled == _information.State)
                        {
                            return;
                        }

                        _information.State = PreviewPlayerState.Disabled;
                    }

                    OnPlayerStateChanged(_information, new EventArgs());
                }
            }

            public bool CanPlay
            {
                get
                {
                    // During the wait, Play is always offered and Pause or Stop follow the
                    // requested state.
                    if (_repeatInvoker.Waiting)
                    {
                        return _repeatInvoker.CanPlay;
                    }

                    return _state.CanPlay;
                }
            }

            public bool CanPause
            {
                get
                {
                    if (_repeatInvoker.Waiting)
                    {
                        return _repeatInvoker.CanPause;
                    }

                    return _state.CanPause;
                }
            }

            public bool CanStop
            {
                get
                {
                    if (_repeatInvoker.Waiting)
                    {
                        return _repeatInvoker.CanStop;
                    }

                    return _state.CanStop;
                }
            }

            public bool CanRepeat
            {
                get
                {
                    // Repeat can be toggled whenever the real state is not Disabled; the repeat
                    // wait does not affect this.
                    return PreviewPlayerState.Disabled != _state.Type;
                }
            }

            public abstract PreviewPlayerType Type
            {
                get;
            }

            public uint PreviewPlayerIndex
            {
                get
                {
                    return _parent.Index;
                }
            }

            /// <summary>
            /// Read from the constructor, before a subclass's own fields are set.
            /// </summary>
            protected virtual PreviewPlayerState DefaultInitialState
            {
                get
                {
                    return PreviewPlayerState.Disabled;
                }
            }

            public event EventHandler PlayerStateChanged;

            public event EventHandler RepeatChanged;

            protected virtual void OnRepeatChanged(EventArgs e)
            {
                if (null != RepeatChanged)
                {
                    RepeatChanged(this, e);
                }
            }

            /// <summary>
            /// Follows the information object's reported state; the Enabled setter also calls this
            /// directly.
            /// </summary>
            private void OnPlayerStateChanged(object sender, EventArgs e)
            {
                PreviewPlayerInformationCafe info = sender as PreviewPlayerInformationCafe;

                ChangeState(info.State);
            }

            private void OnRepeatStateChanged(object sender, EventArgs e)
            {
                RepeatInvoker info = sender as RepeatInvoker;

                ChangeState(info.State);
            }

            /// <summary>
            /// Restart handler run after the repeat delay. It restarts only if repeat is still on
            /// and the requested state is still Playing; a Pause during the wait sets it to Paused
            /// and skips the restart. The real state is Stopped here, so _state.Play starts a new
            /// pass, and any exception from it ends in Stop instead of propagating.
            /// </summary>
            private void OnRepeat()
            {
                if (false == _repeatInvoker.Enabled)
                {
                    return;
                }

                PreviewPlayerState newState = _repeatInvoker.State;

                if (PreviewPlayerState.Playing != newState)
                {
                    return;
                }

                try
                {
                    _state.Play();
                }
                catch
                {
                    Stop();
                }
            }

            public void SetParameter(string parameterName)
            {
                if (null == _state)
                {
                    throw new ApplicationException("invalid player state");
                }

                _state.SetParameter(parameterName);
            }

            public void Play()
            {
                if (null == _state)
                {
                    throw new ApplicationException("invalid player state");
                }
                // With repeat on, the requested state becomes Playing and any pending restart is
                // cancelled, so a manual Play during the wait does not start another pass a second
                // later.
                if (_repeatInvoker.Enabled)
                {
                    _repeatInvoker.State = PreviewPlayerState.Playing;
                    ResetRepeatPlayer();
                }
                _state.Play();
            }

            public void Pause()
            {
                if (null == _state)
                {
                    throw new ApplicationException("invalid player state");
                }

                // Without repeat, pausing is left entirely to the current state object.
                if (false == _repeatInvoker.Enabled)
                {
                    _state.Pause();

                    return;
                }

                // With repeat on, Pause toggles the requested state between Playing and Paused.
                switch (_repeatInvoker.State)
                {
                    case PreviewPlayerState.Playing:
                        {
                            _repeatInvoker.State = PreviewPlayerState.Paused;

                            // While waiting nothing is sounding, so only the reported state
                            // changes from Playing to Paused, and listeners are told directly
                            // because no real state change will follow.
                            if (_repeatInvoker.Waiting)
                            {
                                if (null != PlayerStateChanged)
                                {
                                    PlayerStateChanged(this, new EventArgs());
                                }
                            }
                            else
                            {
                                _state.Pause();
                            }
                            break;
                        }
                    // Resuming cancels any pending restart, then resumes a real pause or starts a
                    // new pass. Trace: a pass ends (real Stopped, waiting), Pause sets the request
                    // to Paused, Pause again sets it to Playing, and since _state.Type is Stopped,
                    // _state.Play runs.
                    case PreviewPlayerState.Paused:
                        {
                            _repeatInvoker.State = PreviewPlayerState.Playing;

                            ResetRepeatPlayer();

                            if (PreviewPlayerState.Paused == _state.Type)
                            {
                                _state.Pause();
                            }
                            else
                            {
                                _state.Play();
                            }

                            break;
                        }
                    // With repeat on and the requested state Stopped or Disabled, Pause throws
                    // ApplicationException.
                    default:
                        {
                            throw new ApplicationException("invalid player state");
                        }
                }
            }

            public void MuteChannel(SoundFoundation.Projects.Component component, bool value)
            {
                // With no sound object, as with a ViewerPlayer, muting does nothing.
                if (_sound == null) return;
                _sound.MuteChannel(component, value);
            }

            public void Stop()
            {
                if (null == _state)
                {
                    throw new ApplicationException("invalid player state");
                }

                // Without repeat, stopping is left entirely to the state object.
                if (false == _repeatInvoker.Enabled)
                {
                    _state.Stop();

                    return;
                }

                // Trace: a pass ended while Playing, so the real state is Stopped and the
                // requested state Playing; after the reset State drops to Stopped, but _state.Stop
                // changes nothing, so the flag is true and the event is raised by hand.
                bool firePlayerStateChangedForcibly = (_state.Type == PreviewPlayerState.Stopped)
                     && _state.Type != _repeatInvoker.State;

                _repeatInvoker.State = PreviewPlayerState.Stopped;
                ResetRepeatPlayer();

                _state.Stop();

                if (firePlayerStateChangedForcibly && this.PlayerStateChanged != null)
                {
                    // ResetRepeatPlayerによりPlayerStateChangedが呼ばれない為
                    this.PlayerStateChanged(this, EventArgs.Empty);
                }
            }

            /// <summary>
            /// Disposes only the sound; the state object, information object and repeat invoker are
            /// left as they are.
            /// </summary>
            public void Dispose()
            {
                if (null != _sound)
                {
                    _sound.Dispose();
                }
            }

            /// <summary>
            /// Repeat is turned off first, which also cancels a pending restart; then Sound = null
            /// stops and disposes the sound and resets the reported state, and finally the player
            /// is disabled.
            /// </summary>
            public void Reset()
            {
                Repeat = false;

                Sound = null;

                Enabled = false;
            }

            /// <summary>
            /// Variable calls go to the current state: PlayerDisabled ignores them, PC states act
            /// only on a sequence sound, and every viewer state, Disabled included, passes them to
            /// MCSSound.
            /// </summary>
            public void GetVariables(SeqVariableContainerCafe variables)
            {
                if (null == _state)
                {
                    throw new ApplicationException("invalid player state");
                }

                _state.GetVariables(variables);
            }

            public void GetVariables(SeqVariableContainerCollectionCafe containers)
            {
                if (null == _state)
                {
                    throw new ApplicationException("invalid player state");
                }

                _state.GetVariables(containers);
            }

            public void SetVariables(SeqVariableContainerCafe variables)
            {
                if (null == _state)
                {
                    throw new ApplicationException("invalid player state");
                }

                _state.SetVariables(variables);
            }

            public void SetVariables(SeqVariableContainerCollectionCafe containers)
            {
                if (null == _state)
                {
                    throw new ApplicationException("invalid player state");
                }

                _state.SetVariables(containers);
            }

            /// <summary>
            /// Pushes the owning PreviewPlayerCafe's settings; only viewer states act on this, PC
            /// states ignore it.
            /// </summary>
            public void SetParameter()
            {
                if (null == _state)
                {
                    throw new ApplicationException("invalid player state");
                }

                _state.SetParameter(_parent);
            }

            public void UpdateState()
            {
                _information.UpdateState();
            }

            /// <summary>
            /// Called after a sound change: the reported state follows from whether a sound is
            /// present, then the information object refreshes.
            /// </summary>
            public virtual void ResetState()
            {
                if (null == Sound)
                {
                    _information.State = PreviewPlayerState.Disabled;
                }
                else
                {
                    _information.State = PreviewPlayerState.Stopped;
                }

                _information.UpdateState();
            }

            /// <summary>
            /// Fallback for a player without its own states; PCPlayer and ViewerPlayer override it.
            /// </summary>
            protected virtual PlayerState CreateNewState(PreviewPlayerState newState)
            {
                return new PlayerDisabled();
            }

            /// <summary>
            /// Listeners on PlayerStateChanged are told only after the new state object is in
            /// place.
            /// </summary>
            protected void ChangeState(PreviewPlayerState newStateType)
            {
                if (_state != null && newStateType == _state.Type)
                {
                    return;
                }

                // Uses the old type, read before the swap: Playing or Paused turning into Stopped
                // while the request is Playing or Paused is a finished pass, so a restart is
                // scheduled. Stop sets the request to Stopped first, so a manual stop does not
                // trigger this.
                if (_repeatInvoker.Repeat &&
                    (_state.Type == PreviewPlayerState.Playing || _state.Type == PreviewPlayerState.Paused) &&
                    newStateType == PreviewPlayerState.Stopped)
                {
                    //リピートすべき状態を検知
                    _repeatInvoker.Invoke();

                }

                PlayerState newState = CreateNewState(newStateType);

                if (null == newState)
                {
                    throw new Exception("unexpected error");
                }

                _state = newState;

                if (null != PlayerStateChanged)
                {
                    PlayerStateChanged(this, new EventArgs());
                }
            }

            /// <summary>
            /// Builds the state object, then the information object whose StateChanged drives
            /// ChangeState, then an idle repeat invoker, in that order.
            /// </summary>
            private void Initialize(PreviewPlayerState initStateType)
            {
                _state = CreateNewState(initStateType);

                _information = new PreviewPlayerInformationCafe(_parent, initStateType);

                _information.StateChanged += new EventHandler(OnPlayerStateChanged);

                _repeatInvoker = new RepeatInvoker(OnRepeat);
            }

            /// <summary>
            /// Cancels any pending restart by replacing the invoker: the old one is disabled, so a
            /// timer callback already under way returns early, and then disposed. The new one
            /// starts with Waiting false and gets the old Enabled flag and requested state back;
            /// when repeat was off it stays off and Disabled.
            /// </summary>
            private void ResetRepeatPlayer()
            {
                bool enableOld = false;
                PreviewPlayerState stateOld = PreviewPlayerState.Disabled;

                if (_repeatInvoker.Enabled)
                {
                    enableOld = _repeatInvoker.Enabled;
                    stateOld = _repeatInvoker.State;
                }

                _repeatInvoker.Enabled = false;
                _repeatInvoker.Dispose();

                _repeatInvoker = new RepeatInvoker(OnRepeat);

                _repeatInvoker.Enabled = enableOld;
                _repeatInvoker.State = stateOld;
            }
        }

        /// <summary>
        /// Player that plays the PreviewSoundCafe locally.
        /// </summary>
        protected class PCPlayer : BasePlayer
        {
            public PCPlayer(PreviewPlayerCafe parent)
                : base(parent)
            {
            }

            public PCPlayer(PreviewPlayerCafe parent , PreviewPlayerState initState)
                : base(parent , initState)
            {
            }

            /// <summary>
            /// Preparing and Disabled both map to PCPlayerDisabled; only ViewerPlayer has a
            /// Preparing state.
            /// </summary>
            protected override PlayerState CreateNewState(PreviewPlayerState newState)
            {
                switch (newState)
                {
                    case PreviewPlayerState.Stopped:
                        {
                            return new PCPlayerStopped(this);
                        }
                    case PreviewPlayerState.Playing:
                        {
                            return new PCPlayerPlaying(this);
                        }
                    case PreviewPlayerState.Paused:
                        {
                            return new PCPlayerPaused(this);
                        }
                    default:
                        {
                            return new PCPlayerDisabled(this);
                        }
                }
            }

            public override PreviewPlayerType Type
            {
                get
                {
                    return PreviewPlayerType.PCPlayer;
                }
            }
        }

        /// <summary>
        /// Player that drives playback through MCSSound by this player's index instead of a local
        /// sound.
        /// </summary>
        protected class ViewerPlayer : BasePlayer
        {
            public ViewerPlayer(PreviewPlayerCafe parent)
                : base(parent)
            {
            }

            public ViewerPlayer(PreviewPlayerCafe parent , PreviewPlayerState initState)
                : base(parent , initState)
            {
            }

            /// <summary>
            /// Any state not listed, Disabled included, yields ViewerPlayerDisabled.
            /// </summary>
            protected override PlayerState CreateNewState(PreviewPlayerState newState)
            {
                switch (newState)
                {
                    case PreviewPlayerState.Stopped:
                        {
                            return new ViewerPlayerStopped(this);
                        }
                    case PreviewPlayerState.Preparing:
                        {
                            return new ViewerPlayerPreparing(this);
                        }
                    case PreviewPlayerState.Playing:
                        {
                            return new ViewerPlayerPlaying(this);
                        }
                    case PreviewPlayerState.Paused:
                        {
                            return new ViewerPlayerPaused(this);
                        }
                    default:
                        {
                            return new ViewerPlayerDisabled(this);
                        }
                }
            }

            public override PreviewPlayerType Type
            {
                get
                {
                    return PreviewPlayerType.ViewerPlayer;
                }
            }
        }

        /// <summary>
        /// One state of a player. The Can properties say which commands to offer; Play, Pause and
        /// Stop act on the sound but never swap the state object themselves.
        /// </summary>
        protected abstract class PlayerState
        {
            /// <summary>
            /// Null for PlayerDisabled, which is created without a player.
            /// </summary>
            private BasePlayer _player;

            protected PlayerState()
            {
            }

            protected PlayerState(BasePlayer player)
            {
                _player = player;
            }

            public abstract PreviewPlayerState Type { get; }

            public abstract bool CanPlay { get; }

            public abstract bool CanPause { get; }

            public abstract bool CanStop { get; }

            protected BasePlayer Player
            {
                get
                {
                    return _player;
                }
            }

            public abstract void Play();

            public abstract void Pause();

            public abstract void Stop();

            public abstract void GetVariables(SeqVariableContainerCafe variables);

            public abstract void GetVariables(SeqVariableContainerCollectionCafe containers);

            public abstract void SetVariables(SeqVariableContainerCafe variables);

            public abstract void SetVariables(SeqVariableContainerCollectionCafe containers);

            /// <summary>
            /// Only PCPlayerPlaying overrides this; every other state ignores named parameter
            /// updates.
            /// </summary>
            public virtual void SetParameter(string parameterName)
            {
                //nop
            }

            public abstract void SetParameter(PreviewPlayerCafe target);
        }

        /// <summary>
        /// State returned by BasePlayer's default factory; every command does nothing.
        /// </summary>
        protected class PlayerDisabled : PlayerState
        {
            public PlayerDisabled()
                : base(null)
            {
            }

            public override PreviewPlayerState Type
            {
                get
                {
                    return PreviewPlayerState.Disabled;
                }
            }

            public override bool CanPlay
            {
                get
                {
                    return false;
                }
            }

            public override bool CanPause
            {
                get
                {
                    return false;
                }
            }

            public override bool CanStop
            {
                get
                {
                    return false;
                }
            }

            public override void Play()
            {
            }

            public override void Pause()
            {
            }

            public override void Stop()
            {
                //nop
            }

            public override void GetVariables(SeqVariableContainerCafe variables)
            {
                //nop
            }

            public override void GetVariables(SeqVariableContainerCollectionCafe containers)
            {
                //nop
            }

            public override void SetVariables(SeqVariableContainerCafe variables)
            {
                //nop
            }

            public override void SetVariables(SeqVariableContainerCollectionCafe containers)
            {
                //nop
            }

            public override void SetParameter(PreviewPlayerCafe target)
            {
                //nop
            }
        }

        /// <summary>
        /// Shared PC logic that reads and writes sequence variables directly on a
        /// PreviewSequenceSoundCafe. With any other sound, or none, each variable call returns
        /// without doing anything.
        /// </summary>
        protected abstract class PCPlayerState : PlayerState
        {
            protected PCPlayerState(PCPlayer player)
                : base(player)
            {
            }

            /// <summary>
            /// The same player as the base property, cast to PCPlayer.
            /// </summary>
            protected PCPlayer Player
            {
                get
                {
                    return base.Player as PCPlayer;
                }
            }

            /// <summary>
            /// A container of the wrong type throws ArgumentException; each variable's value is
            /// then read from the sound by its number.
            /// </summary>
            private void GetLocalVariablesInternal(SeqVariableContainerCafe variables)
            {
                PreviewSequenceSoundCafe previewSound = Player.Sound as PreviewSequenceSoundCafe;
                if (null == previewSound)
                {
                    return;
                }

                if (SeqVariableType.Local != variables.ID.Type)
                {
                    throw new ArgumentException("invalid sequence variable type.");
                }

                variables.UnlockVariableChangedEvent();

                foreach (SeqVariableCafe item in variables.Variables)
                {
                    item.Value = previewSound.GetLocalVariable((int)item.No);
                }
            }

            private void SetLocalVariablesInternal(SeqVariableContainerCafe variables)
            {
                PreviewSequenceSoundCafe previewSound = Player.Sound as PreviewSequenceSoundCafe;
                if (null == previewSound)
                {
                    return;
                }

                if (SeqVariableType.Local != variables.ID.Type)
                {
                    throw new ArgumentException("invalid sequence variable type.");
                }

                // Only variables that are checked and hold a value other than InvalidValue are
                // written, each narrowed to short; the others keep the sound's current values.
                foreach (SeqVariableCafe item in variables.Variables)
                {
                    if (item.Checked &&
                        SeqVariableCafe.InvalidValue != item.Value
                        )
                    {
                        previewSound.SetLocalVariable((int)item.No, (short)item.Value);
                    }
                }
            }

            private void GetTrackVariablesInternal(SeqVariableContainerCafe variables)
            {
                PreviewSequenceSoundCafe previewSound = Player.Sound as PreviewSequenceSoundCafe;
                if (null == previewSound)
                {
                    return;
                }

                if (SeqVariableType.Track != variables.ID.Type)
                {
                    throw new ArgumentException("invalid sequence variable type.");
                }

                variables.UnlockVariableChangedEvent();

                foreach (SeqVariableCafe item in variables.Variables)
                {
                    // Track variables are addressed by the container's track number plus the
                    // variable number.
                    item.Value = previewSound.GetTrackVariable(
                        (int)variables.ID.TrackNo,
                        (int)item.No
                        );
                }

                variables.UnlockVariableChangedEvent();
            }

            private void SetTrackVariablesInternal(SeqVariableContainerCafe variables)
            {
                PreviewSequenceSoundCafe previewSound = Player.Sound as PreviewSequenceSoundCafe;
                if (null == previewSound)
                {
                    return;
                }

                if (SeqVariableType.Track != variables.ID.Type)
                {
                    throw new ArgumentException("invalid sequence variable type.");
                }

                foreach (SeqVariableCafe item in variables.Variables)
                {
                    if (item.Checked &&
                        SeqVariableCafe.InvalidValue != item.Value
                        )
                    {
                        previewSound.SetTrackVariable(
                            (int)variables.ID.TrackNo,
                            (int)item.No,
                            (short)item.Value
                            );
                    }
                }
            }

            public override void GetVariables(SeqVariableContainerCafe variables)
            {
                PreviewSequenceSoundCafe previewSound = Player.Sound as PreviewSequenceSoundCafe;
                if (null == previewSound)
                {
                    return;
                }

                // Containers of a type other than Local or Track throw ArgumentException.
                switch (variables.ID.Type)
                {
                    case SeqVariableType.Local:
                        {
                            GetLocalVariablesInternal(variables);

                            break;
                        }
                    case SeqVariableType.Track:
                        {
                            GetTrackVariablesInternal(variables);

                            break;
                        }
                    default:
                        {
                            throw new ArgumentException("invalid sequence variable type");
                        }
                }
            }

            public override void GetVariables(SeqVariableContainerCollectionCafe containers)
            {
                PreviewSequenceSoundCafe previewSound = Player.Sound as PreviewSequenceSoundCafe;
                if (null == previewSound)
                {
                    return;
                }

                // Handled in order; a container of an unknown type throws after the earlier ones
                // have already been read.
                foreach (SeqVariableContainerCafe item in containers)
                {
                    switch (item.ID.Type)
                    {
                        case SeqVariableType.Local:
                            {
                                GetLocalVariablesInternal(item);

                                break;
                            }
                        case SeqVariableType.Track:
                            {
                                GetTrackVariablesInternal(item);

                                break;
                            }
                        default:
                            {
                                throw new ArgumentException("invalid sequence variable type");
                            }
                    }
                }
            }

            public override void SetVariables(SeqVariableContainerCafe variables)
            {
                PreviewSequenceSoundCafe previewSound = Player.Sound as PreviewSequenceSoundCafe;
                if (null == previewSound)
                {
                    return;
                }

                switch (variables.ID.Type)
                {
                    case SeqVariableType.Local:
                        {
                            SetLocalVariablesInternal(variables);

                            break;
                        }
                    case SeqVariableType.Track:
                        {
                            SetTrackVariablesInternal(variables);

                            break;
                        }
                    default:
                        {
                            throw new ArgumentException("invalid sequence variable type");
                        }
                }
            }

            public override void SetVariables(SeqVariableContainerCollectionCafe containers)
            {
                PreviewSequenceSoundCafe previewSound = Player.Sound as PreviewSequenceSoundCafe;
                if (null == previewSound)
                {
                    return;
                }

                // Same order rule for writing: earlier containers stay written when a later one
                // throws.
                foreach (SeqVariableContainerCafe item in containers)
                {
                    switch (item.ID.Type)
                    {
                        case SeqVariableType.Local:
                            {
                                SetLocalVariablesInternal(item);

                                break;
                            }
                        case SeqVariableType.Track:
                            {
                                SetTrackVariablesInternal(item);

                                break;
                            }
                        default:
                            {
                                throw new ArgumentException("invalid sequence variable type");
                            }
                    }
                }
            }

            public override void SetParameter(PreviewPlayerCafe target)
            {
                //nop
            }
        }

        /// <summary>
        /// Play, Pause and Stop do nothing, but variable calls still reach a sequence sound through
        /// PCPlayerState.
        /// </summary>
        protected class PCPlayerDisabled : PCPlayerState
        {
            public PCPlayerDisabled(PCPlayer player)
                : base(player)
            {
            }

            public override PreviewPlayerState Type
            {
                get
                {
                    return PreviewPlayerState.Disabled;
                }
            }

            public override bool CanPlay
            {
                get
                {
                    return false;
                }
            }

            public override bool CanPause
            {
                get
                {
                    return false;
                }
            }

            public override bool CanStop
            {
                get
                {
                    return false;
                }
            }

            public override void Play()
            {
            }

            public override void Pause()
            {
            }

            public override void Stop()
            {
                //nop
            }
        }

        protected class PCPlayerStopped : PCPlayerState
        {
            public PCPlayerStopped(PCPlayer player)
                : base(player)
            {
            }

            public override PreviewPlayerState Type
            {
                get
                {
                    return PreviewPlayerState.Stopped;
                }
            }

            public override bool CanPlay
            {
                get
                {
                    return true;
                }
            }

            public override bool CanPause
            {
                get
                {
                    return false;
                }
            }

            public override bool CanStop
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Load runs first, outside the lock; Prepare and Play run while SoundSystemCafe holds
            /// the sound thread locked, and finally releases it even when either throws. A null
            /// sound does nothing.
            /// </summary>
            public override void Play()
            {
                if (Player.Sound == null) return;
                Player.Sound.Load();

                SoundRuntime.SoundSystemCafe.LockSoundThread();
                try
                {
                    Player.Sound.Prepare();
                    Player.Sound.Play();
                }
                finally
                {
                    SoundRuntime.SoundSystemCafe.UnlockSoundThread();
                }
            }

            public override void Pause()
            {
            }

            public override void Stop()
            {
                //nop
            }
        }

        protected class PCPlayerPlaying : PCPlayerState
        {
            public PCPlayerPlaying(PCPlayer player)
                : base(player)
            {
            }

            public override PreviewPlayerState Type
            {
                get
                {
                    return PreviewPlayerState.Playing;
                }
            }

            public override bool CanPlay
            {
                get
                {
                    return true;
                }
            }

            public override bool CanPause
            {
                get
                {
                    return true;
                }
            }

            public override bool CanStop
            {
                get
                {
                    return true;
                }
            }

            public override void SetParameter(string parameterName)
            {
                // No null check here; PreviewPlayerCafe.SetParameter(string, Sound) only gets here
                // when the player's sound wraps the given item.
                this.Player.Sound.SetParameter(parameterName);
            }

            public override void Play()
            {
                if (null == Player.Sound)
                {
                    return;
                }

                // Playing again prepares and plays the sound anew, without the sound-thread lock
                // that the Stopped state takes.
                Player.Sound.Prepare();
                Player.Sound.Play();
            }

            public override void Pause()
            {
                if (null == Player.Sound)
                {
                    return;
                }

                // Pause(true) pauses; PCPlayerPaused resumes with Pause(false).
                Player.Sound.Pause(true);
            }

            public override void Stop()
            {
                if (null == Player.Sound)
                {
                    return;
                }

                Player.Sound.Stop();
            }
        }

        protected class PCPlayerPaused : PCPlayerState
        {
            public PCPlayerPaused(PCPlayer player)
                : base(player)
            {
            }

            public override PreviewPlayerState Type
            {
                get
                {
                    return PreviewPlayerState.Paused;
                }
            }

            public override bool CanPlay
            {
                get
                {
                    return true;
                }
            }

            public override bool CanPause
            {
                get
                {
                    return true;
                }
            }

            public override bool CanStop
            {
                get
                {
                    return true;
                }
            }

            public override void Play()
            {
                if (null == Player.Sound)
                {
                    return;
                }

                Player.Sound.Pause(false);
            }

            public override void Pause()
            {
                // In the paused state Pause resumes, which BasePlayer.Pause relies on for its
                // resume path.
                Play();
            }

            public override void Stop()
            {
                if (null == Player.Sound)
                {
                    return;
                }

                Player.Sound.Stop();
            }
        }

        /// <summary>
        /// Viewer states hold no sound; they send commands to MCSSound for this player's index.
        /// Variable and parameter calls go to MCSSound in every viewer state, Disabled included.
        /// </summary>
        protected abstract class ViewerPlayerState : PlayerState
        {
            protected ViewerPlayerState(ViewerPlayer player)
                : base(player)
            {
            }

            protected ViewerPlayer Player
            {
                get
                {
                    return base.Player as ViewerPlayer;
                }
            }

            public override void GetVariables(SeqVariableContainerCafe variables)
            {
                MCSSound.Instance.GetSeqVariables(variables);
            }

            public override void GetVariables(SeqVariableContainerCollectionCafe containers)
            {
                MCSSound.Instance.GetSeqVariables(containers);
            }

            public override void SetVariables(SeqVariableContainerCafe variables)
            {
                MCSSound.Instance.SetSeqVariables(variables);
            }

            public override void SetVariables(SeqVariableContainerCollectionCafe containers)
            {
                MCSSound.Instance.SetSeqVariables(containers);
            }

            public override void SetParameter(PreviewPlayerCafe target)
            {
                MCSSound.Instance.SetPreviewPlayerParameter(target);
            }
        }

        protected class ViewerPlayerDisabled : ViewerPlayerState
        {
            public ViewerPlayerDisabled(ViewerPlayer player)
                : base(player)
            {
            }

            public override PreviewPlayerState Type
            {
                get
                {
                    return PreviewPlayerState.Disabled;
                }
            }

            public override bool CanPlay
            {
                get
                {
                    return false;
                }
            }

            public override bool CanPause
            {
                get
                {
                    return false;
                }
            }

            public override bool CanStop
            {
                get
                {
                    return false;
                }
            }

            public override void Play()
            {
            }

            public override void Pause()
            {
            }

            public override void Stop()
            {
            }
        }

        protected class ViewerPlayerStopped : ViewerPlayerState
        {
            public ViewerPlayerStopped(ViewerPlayer player)
                : base(player)
            {
            }

            public override PreviewPlayerState Type
            {
                get
                {
                    return PreviewPlayerState.Stopped;
                }
            }

            public override bool CanPlay
            {
                get
                {
                    return true;
                }
            }

            public override bool CanPause
            {
                get
                {
                    return false;
                }
            }

            public override bool CanStop
            {
                get
                {
                    return false;
                }
            }

            public override void Play()
            {
                // Only a command: the state object changes when the information object reports the
                // new state.
                MCSSound.Instance.Play(Player.PreviewPlayerIndex);
            }

            public override void Pause()
            {
            }

            public override void Stop()
            {
            }
        }

        /// <summary>
        /// Reported while playback is being set up; only Stop is offered.
        /// </summary>
        protected class ViewerPlayerPreparing : ViewerPlayerState
        {
            public ViewerPlayerPreparing(ViewerPlayer player)
                : base(player)
            {
            }

            public override PreviewPlayerState Type
            {
                get
                {
                    return PreviewPlayerState.Preparing;
                }
            }

            public override bool CanPlay
            {
                get
                {
                    return false;
                }
            }

            public override bool CanPause
            {
                get
                {
                    return false;
                }
            }

            public override bool CanStop
            {
                get
                {
                    return true;
                }
            }

            public override void Play()
            {
            }

            public override void Pause()
            {
            }

            public override void Stop()
            {
                MCSSound.Instance.Stop(Player.PreviewPlayerIndex);
            }
        }

        protected class ViewerPlayerPlaying : ViewerPlayerState
        {
            public ViewerPlayerPlaying(ViewerPlayer player)
                : base(player)
            {
            }

            public override PreviewPlayerState Type
            {
                get
                {
                    return PreviewPlayerState.Playing;
                }
            }

            public override bool CanPlay
            {
                get
                {
                    return true;
                }
            }

            public override bool CanPause
            {
                get
                {
                    return true;
                }
            }

            public override bool CanStop
            {
                get
                {
                    return true;
                }
            }

            public override void Play()
            {
                // Playing again sends another Play for the same player index.
                MCSSound.Instance.Play(Player.PreviewPlayerIndex);
            }

            public override void Pause()
            {
                MCSSound.Instance.Pause(Player.PreviewPlayerIndex);
            }

            public override void Stop()
            {
                MCSSound.Instance.Stop(Player.PreviewPlayerIndex);
            }
        }

        protected class ViewerPlayerPaused : ViewerPlayerState
        {
            public ViewerPlayerPaused(ViewerPlayer player)
                : base(player)
            {
            }

            public override PreviewPlayerState Type
            {
                get
                {
                    return PreviewPlayerState.Paused;
                }
            }

            public override bool CanPlay
            {
                get
                {
                    return true;
                }
            }

            public override bool CanPause
            {
                get
                {
                    return true;
                }
            }

            public override bool CanStop
            {
                get
                {
                    return true;
                }
            }

            public override void Play()
            {
                // Resuming sends the same MCSSound.Pause call that the Playing state uses to
                // pause.
                MCSSound.Instance.Pause(Player.PreviewPlayerIndex);
            }

            public override void Pause()
            {
                Play();
            }

            public override void Stop()
            {
                MCSSound.Instance.Stop(Player.PreviewPlayerIndex);
            }
        }
    }
}
