/*
 * Front object for one preview player slot, identified by Index, that plays a project sound. It
 * owns the Parameters, the sequence variable sets and the current BasePlayer, which SwitchPlayer
 * creates as a PC or viewer player while carrying over state and repeat. Setting Item or calling
 * Play(item) goes through UpdateItem, which stops playback, wraps the project sound in a
 * PreviewSoundCafe chosen by its kind and hands it to the player. Player state changes come back
 * as PlayerStateChanged and ItemLockedChanged through a LockableMethodInvoker, so Play(item)
 * reports them once at its end. Members that use the player without a null test need SwitchPlayer
 * to have run first.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundMaker.Framework;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Projects;
using BraraTia.SoundMaker.Preview.MCS;
using BraraTia.SoundRuntime;

namespace BraraTia.SoundMaker.Preview
{
    //cafe
    public partial class PreviewPlayerCafe : IDisposable, IPreviewPlayer
    {
        public const uint InvalidIndex = uint.MaxValue;

        /// <summary>
        /// Delay in milliseconds between the end of a repeated pass and its restart, used by the
        /// repeat timer in BasePlayer.
        /// </summary>
        private const uint RepeatPlayInterval = 1000;

        private PreviewPlayerManagerCafe _parent = null;

        private SoundFoundation.Projects.Sound _item = null;

        /// <summary>
        /// Null until SwitchPlayer runs; Item, Reset, Repeat, CanPlay, CanPause, CanStop, CanRepeat
        /// and MuteChannel use it without a null test.
        /// </summary>
        private BasePlayer _player = null;

        private uint _index = InvalidIndex;

        private Parameters _paramters = null;

        private LocalVariableContainerSetCafe _localVariableSet;

        private TrackVariableContainerSetsCafe _trackVariableSets;

        /// <summary>
        /// Holds player state events back while Play(item) runs.
        /// </summary>
        private LockableMethodInvoker _stateChangedInvoker = new LockableMethodInvoker();

        public PreviewPlayerCafe(PreviewPlayerManagerCafe parent, uint index)
        {
            if (null == parent)
            {
                throw new ArgumentNullException("parent");
            }

            _parent = parent;
            _index = index;

            _localVariableSet = new LocalVariableContainerSetCafe(this);
            _trackVariableSets = new TrackVariableContainerSetsCafe(this);

            _paramters = new Parameters(this);
        }

        public PreviewPlayerManagerCafe Parent
        {
            get
            {
                return _parent;
            }
        }

        public uint Index
        {
            get
            {
                return _index;
            }
        }

        public SoundFoundation.Projects.Sound Item
        {
            get
            {
                return _item;
            }
            set
            {
                if (value == _item)
                {
                    return;
                }

                // While playing, paused or preparing the new item is dropped silently, not queued.
                if (ItemLocked)
                {
                    return;
                }

                UpdateItem(value);
            }
        }

        public string Text
        {
            get
            {
                if (null == _player)
                {
                    return string.Empty;
                }

                if (null == _player.Sound ||
                    null == _player.Sound.Sound
                    )
                {
                    return string.Empty;
                }

                // Stream sounds add the solo track: stream "Bgm" with one solo track file
                // "tracks/a.wav" gives "Bgm / a.wav", two or more solo tracks give "Bgm / *", none
                // gives "Bgm".
                if (_player.Sound.Sound is SoundFoundation.Projects.StreamSound)
                {
                    var streamSound = _player.Sound.Sound as SoundFoundation.Projects.StreamSound;

                    string text = streamSound.Name;
                    var soloPlayTracks = this.GetSoloPlayTracks();
                    switch (soloPlayTracks.Length)
                    {
                        case 1: text += " / " + System.IO.Path.GetFileName(soloPlayTracks[0].FilePath); break;
                        case 0: break;
                        default: text += " / " + "*"; break;
                    }
                    return text;
                }
                else
                {
                    return _player.Sound.Sound.Name;
                }
            }
        }

        private SoundFoundation.Projects.Sound GetSound()
        {
            if (_player == null || _player.Sound == null) return null;
            return _player.Sound.Sound;
        }

        /// <summary>
        /// Reads the player's sound, not Item; empty when that is not a stream sound.
        /// </summary>
        private SoundFoundation.Projects.StreamSoundTrack[] GetSoloPlayTracks()
        {
            var result = new List<SoundFoundation.Projects.StreamSoundTrack>();
            var stream = this.GetSound() as SoundFoundation.Projects.StreamSound;
            if (stream != null)
                foreach (SoundFoundation.Projects.StreamSoundTrack track in stream.Children)
                {
                    if (track.PreviewSoloPlay) result.Add(track);
                }
            return result.ToArray();
        }

        public bool ContainsSoloPlayTrack
        {
            get
            {
                var stream = this.GetSound() as SoundFoundation.Projects.StreamSound;
                if (stream != null)
                    foreach (SoundFoundation.Projects.StreamSoundTrack track in stream.Children)
                    {
                        if (track.PreviewSoloPlay) return true;
                    }
                return false;
            }
        }

        public bool ContainsMuteTrack
        {
            get
            {
                foreach (var track in this.PlayStreamSoundTracks)
                {
                    if (track.PreviewMute) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reads Item, unlike the solo helpers, which read the player's sound; empty for any item
        /// that is not a stream sound.
        /// </summary>
        private SoundFoundation.Projects.StreamSoundTrack[] PlayStreamSoundTracks
        {
            get
            {
                var sound = this.Item;
                if (sound != null && sound is SoundFoundation.Projects.StreamSound)
                {
                    var stream = sound as SoundFoundation.Projects.StreamSound;
                    return stream.Children.Cast<SoundFoundation.Projects.StreamSoundTrack>().ToArray();
                }
                return new SoundFoundation.Projects.StreamSoundTrack[] { };
            }
        }

        public bool ItemLocked
        {
            get
            {
                // Locked only while an item is set and the state is neither Disabled nor Stopped.
                if (null == _item)
                {
                    return false;
                }

                switch (State)
                {
                    case PreviewPlayerState.Disabled:
                    case PreviewPlayerState.Stopped:
                        {
                            return false;
                        }
                    default:
                        {
                            return true;
                        }
                }
            }
        }

        public PreviewPlayerType Type
        {
            get
            {
                if (null == _player)
                {
                    return PreviewPlayerType.Unknown;
                }

                return _player.Type;
            }
        }

        public PreviewPlayerState State
        {
            get
            {
                if (null == _player)
                {
                    // With no player the slot reports Stopped.
                    return PreviewPlayerState.Stopped;
                }

                return _player.State;
            }
        }

        public bool Repeat
        {
            get
            {
                return _player.Repeat;
            }
            set
            {
                _player.Repeat = value;
            }
        }

        public bool Stopped
        {
            get
            {
                if ((PreviewPlayerState.Disabled == State) ||
                    (State == PreviewPlayerState.Stopped)
                    )
                {
                    return true;
                }

                return false;
            }
        }

        public bool Playing
        {
            get
            {
                if (PreviewPlayerState.Playing != State)
                {
                    return false;
                }

                return true;
            }
        }

        public bool CanPlay
        {
            get
            {
                return _player.CanPlay;
            }
        }

        public bool CanPause
        {
            get
            {
                return _player.CanPause;
            }
        }

        public bool CanStop
        {
            get
            {
                return _player.CanStop;
            }
        }

        public bool CanRepeat
        {
            get
            {
                return _player.CanRepeat;
            }
        }

        public Parameters Paramters
        {
            get
            {
                return _paramters;
            }
        }

        public LocalVariableContainerSetCafe LocalVariables
        {
            get
            {
                return _localVariableSet;
            }
        }

        public TrackVariableContainerSetsCafe TrackVariables
        {
            get
            {
                return _trackVariableSets;
            }
        }

        private SeqVariableContainerCollectionCafe AllSeqVariables
        {
            get
            {
                // A new collection each time: the local set's Edit container first, then each
                // track set's Edit container in order.
                var container = new SeqVariableContainerCollectionCafe();

                container.Add(_localVariableSet.Edit);

                foreach (var setItem in _trackVariableSets.Items)
                {
                    container.Add(setItem.Edit);
                }

                return container;
            }
        }



        public event PreviewPlayerEventHandler SoundChanging;

        public event PreviewPlayerEventHandler SoundChanged;

        public event PreviewPlayerEventHandler ItemLockedChanged;

        public event PreviewPlayerEventHandler PlayerStateChanged;

        public event PreviewPlayerEventHandler RepeatChanged;

        public event EventHandler MuteChanged;

        protected virtual void OnSoundChanging(EventArgs e)
        {
            if (null != SoundChanging)
            {
                SoundChanging(/*sender*/this, e);
            }
        }

        protected virtual void OnSoundChanged(EventArgs e)
        {
            if (null != SoundChanged)
            {
                SoundChanged(/*sender*/this, e);
            }

            // After listeners run, a player that has a sound but is disabled is enabled and
            // refreshed, so assigning a sound makes it playable.
            if ((null != _player.Sound) &&
                (_player.Enabled == false)
                )
            {
                _player.Enabled = true;
                _player.UpdateState();
            }
        }

        protected virtual void OnItemLockedChanged(EventArgs e)
        {
            if (null != ItemLockedChanged)
            {
                ItemLockedChanged(/*sender*/this, e);
            }
        }

        protected virtual void OnPlayerStateChanged(EventArgs e)
        {
            if (null != PlayerStateChanged)
            {
                PlayerStateChanged(/*sender*/this, e);
            }

            // A state change can change ItemLocked, so ItemLockedChanged follows every
            // PlayerStateChanged raised here.
            OnItemLockedChanged(new EventArgs());
        }

        protected virtual void OnRepeatChanged(EventArgs e)
        {
            if (null != RepeatChanged)
            {
                RepeatChanged(/*sender*/this, e);
            }
        }

        private void OnInternalPlayerStateChanged(object sender, EventArgs e)
        {
            // Goes through the invoker so that events are deferred while LockState is in effect.
            _stateChangedInvoker.Invoke(new EventDispatcher(OnPlayerStateChanged), new EventArgs());
        }

        private void OnInternalRepeatChanged(object sender, EventArgs e)
        {
            OnRepeatChanged(new EventArgs());
        }

        public static PreviewSoundCafe CreatePreviewSound(SoundFoundation.Projects.Sound sound)
        {
            // Defaults to 32 kHz rendering.
            return CreatePreviewSound(sound, OutputWaveFileRenderType.k32KHz);
        }

        public static PreviewSoundCafe CreatePreviewSound(
            SoundFoundation.Projects.Sound sound,
            OutputWaveFileRenderType samplingRate
            )
        {
            // Chooses the wrapper by the runtime type of the sound. A sequence sound needs its
            // first bank reference present in the project's component dictionary, otherwise
            // ApplicationException names the bank; any other kind of sound yields null.
            if (null == sound)
            {
                throw new ArgumentNullException("sound");
            }
            else if (sound is SoundFoundation.Projects.StreamSound)
            {
                return new PreviewStreamSoundCafe(sound as SoundFoundation.Projects.StreamSound, samplingRate);
            }
            else if (sound is SoundFoundation.Projects.WaveSound)
            {
                return new PreviewWaveSoundCafe(sound as SoundFoundation.Projects.WaveSound, samplingRate);
            }
            else if (sound is SoundFoundation.Projects.SequenceSound)
            {
                var sequenceSound = sound as SoundFoundation.Projects.SequenceSound;

                if (false ==
                    ApplicationBase.Instance.ProjectService.ComponentDictionary.Contains(
                    sequenceSound.SoundSetBankReferences[0].TargetName
                    )
                    )
                {
                    throw new ApplicationException(
                        string.Format(
                        Framework.Resources.MessageResource.Message_TargetBankNotFound,
                        sequenceSound.SoundSetBankReferences[0].TargetName
                        )
                        );
                }

                return new PreviewSequenceSoundCafe(
                    sequenceSound,
                    ApplicationBase.Instance.ProjectService,
                    samplingRate
                    );
            }

            return null;
        }

        public void SetParameter(string parameterName, SoundFoundation.Projects.Sound item)
        {
            if (null == _player)
            {
                return;
            }

            // Applies only to the player's current sound; a parameter change for any other item is
            // ignored.
            if (_player.Sound == null || _player.Sound.Sound != item) return;

            _player.SetParameter(parameterName);
        }

        public void Play()
        {
            if (null == _player)
            {
                return;
            }

            _player.Play();
        }

        public void Play(SoundFoundation.Projects.Sound item)
        {
            if (null == item)
            {
                throw new ArgumentNullException("item");
            }

            // Swap and start as one step: state events raised meanwhile are held, and UnlockState
            // then raises PlayerStateChanged at most once. On failure the player is stopped and
            // the exception is passed on.
            LockState();
            try
            {
                UpdateItem(item);
                Play();
            }
            catch (Exception e)
            {
                Stop();

                throw e;
            }
            finally
            {
                UnlockState();
            }
        }

        public void Pause()
        {
            if (null == _player)
            {
                return;
            }

            _player.Pause();
        }

        public void MuteChannel(SoundFoundation.Projects.Component component, bool value)
        {
            _player.MuteChannel(component, value);
            // Raised even when the player has no sound and nothing was muted.
            if (MuteChanged != null) MuteChanged(this, EventArgs.Empty);
        }

        public void Stop()
        {
            if (null == _player)
            {
                return;
            }

            _player.Stop();
        }

        public void Reset()
        {
            // UpdateItem(null) stops playback and leaves the player with no sound, disabled and
            // repeat off.
            UpdateItem(null);
        }

        public void SetParameter()
        {
            if (null == _player)
            {
                return;
            }

            _player.SetParameter();
        }

        public void UpdateLocalVariables()
        {
            if (null == _player)
            {
                return;
            }

            _player.GetVariables(_localVariableSet.Current);
        }

        public void SetLocalVariables()
        {
            if (null == _player)
            {
                return;
            }

            _player.SetVariables(_localVariableSet.Edit);
        }

        public void UpdateTrackVariables(uint trackNo)
        {
            if (null == _player)
            {
                return;
            }

            // trackNo is used directly as an index into the track variable sets.
            _player.GetVariables(_trackVariableSets.Items[(int)trackNo].Current);
        }

        public void SetTrackVariables(uint trackNo)
        {
            if (null == _player)
            {
                return;
            }

            _player.SetVariables(_trackVariableSets.Items[(int)trackNo].Edit);
        }

        public void SetAllVariables()
        {
            if (null == _player)
            {
                return;
            }

            _player.SetVariables(AllSeqVariables);
        }

        public void SwitchPlayer(PreviewPlayerType newPlayerType)
        {
            if ((null != _player) &&
                (newPlayerType == _player.Type)
                )
            {
                return;
            }

            // Without an old player the new one starts Disabled with repeat off.
            PreviewPlayerState playerState = PreviewPlayerState.Disabled;
            bool repeat = false;

            if (null != _player)
            {
                playerState = _player.State;

                repeat = _player.Repeat;
            }

            // デタッチ
            DetachPlayer();

            // プレイヤー作成
            BasePlayer newPlayer = null;

            switch (newPlayerType)
            {
                case PreviewPlayerType.PCPlayer:

                    newPlayer = new PCPlayer(/*parent*/this, playerState);
                    newPlayer.Repeat = repeat;
                    break;

                case PreviewPlayerType.ViewerPlayer:

                    newPlayer = new ViewerPlayer(/*parent*/this, playerState);
                    newPlayer.Repeat = repeat;
                    break;
            }

            newPlayer.PlayerStateChanged +=
                new EventHandler(OnInternalPlayerStateChanged);

            newPlayer.RepeatChanged += new EventHandler(OnInternalRepeatChanged);

            //アタッチ
            _parent.Settings.PlayerStateWatcher.Attach(newPlayer.Information);

            // The new player is built in the old player's state; Stop is sent in that state before
            // it becomes the current player.
            if (playerState != PreviewPlayerState.Disabled)
            {
                // 停止
                newPlayer.Stop();
            }

            _player = newPlayer;

            // 波形ひも付け
            if (null != _item)
            {
                // A PC player gets a fresh preview sound for the item; a viewer player only
                // records the name.
                if (PreviewPlayerType.PCPlayer == newPlayerType)
                {
                    newPlayer.Sound = CreatePreviewSound(_item);
                }
                else
                {
                    newPlayer.SoundName = _item.Name;
                }
            }
        }

        private void DetachPlayer()
        {
            if (null == _player)
            {
                return;
            }

            // Removing with a new delegate works because delegates built from the same method and
            // target compare equal.
            _player.PlayerStateChanged -= new EventHandler(OnInternalPlayerStateChanged);

            _player.RepeatChanged -= new EventHandler(OnInternalRepeatChanged);

            //デタッチ
            _parent.Settings.PlayerStateWatcher.Detach(_player.Information);

            // The information object is detached from the watcher before the player is disposed.
            _player.Dispose();
            _player = null;
        }

        private void LockState()
        {
            _stateChangedInvoker.Lock();
        }

        private void UnlockState()
        {
            // Replays the public PlayerStateChanged directly, so this replay raises no
            // ItemLockedChanged; with nothing held back it raises nothing.
            _stateChangedInvoker.Unlock(PlayerStateChanged, this, new EventArgs());
        }

        private void UpdateItem(SoundFoundation.Projects.Sound newItem)
        {
            // Stops any playback, raises SoundChanging, stores the item, then gives the player a
            // new preview sound; for a sequence sound the edited variables are pushed at once,
            // while null resets the player instead. SoundChanged comes last.
            if (false == Stopped)
            {
                Stop();
            }

            OnSoundChanging(new EventArgs());

            _item = newItem;

            if (null != newItem)
            {
                try
                {
                    _player.Sound = CreatePreviewSound(newItem);
                }
                catch (Exception e)
                {
                    // If the wrapper cannot be built, Reset clears the item through
                    // UpdateItem(null), which raises SoundChanging and SoundChanged again, before
                    // the exception is passed on.
                    Reset();

                    throw e;
                }

                if (_player.Sound is PreviewSequenceSoundCafe)
                {
                    SetAllVariables();
                }
            }
            else
            {
                _player.Reset();
            }

            OnSoundChanged(new EventArgs());
        }

        #region IDisposable メンバ

        public void Dispose()
        {
            // Stops playback, then detaches and disposes the player; members that use _player
            // without a null test need a new SwitchPlayer afterwards.
            Stop();

            DetachPlayer();
        }

        #endregion

        /// <summary>
        /// Matches OnPlayerStateChanged so the invoker can call it with one EventArgs argument.
        /// </summary>
        private delegate void EventDispatcher(EventArgs e);

        protected delegate void PlayerStateEventHandler(object sender, PlayerStateEventArgs e);
    }
}
