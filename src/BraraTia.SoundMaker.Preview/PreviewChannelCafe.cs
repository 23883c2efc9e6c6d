/*
 * Wraps a channel supplied by a subclass and drives it for preview playback. State derives a
 * status from the channel, and Start, Pause, Stop and Dispose forward to it. State and those four
 * methods check the channel for null first, so a subclass that returns null makes them do nothing
 * and State reports Disabled. Start and Dispose share Free, which stops and releases an active
 * channel before Start replays it with the subclass's WaveInfo and PlaybackLength.
 */
using System;

using BraraTia.SoundRuntime;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビューで使用するチャンネルの基底となるクラスです。
    /// </summary>
    public abstract class PreviewChannelCafe : IDisposable
    {
        #region Properties

        /// <summary>
        /// チャンネルを取得します。
        /// </summary>
        public abstract ChannelCafe Channel { get; }

        /// <summary>
        /// プレビューの状態を取得します。
        /// </summary>
        public PreviewPlayerState State
        {
            get
            {
                // The checks run in order, so an inactive channel reports Stopped even if it is
                // paused, and Paused is reported only for an active channel.
                if (Channel == null)
                {
                    return PreviewPlayerState.Disabled;
                }
                if (Channel.IsActive() == false)
                {
                    return PreviewPlayerState.Stopped;
                }
                if (Channel.IsPause() == true)
                {
                    return PreviewPlayerState.Paused;
                }
                return PreviewPlayerState.Playing;
            }
        }

        /// <summary>
        /// 波形情報を取得します。
        /// </summary>
        protected abstract WaveInfo WaveInfo { get; }

        /// <summary>
        /// 再生する長さを取得します。
        /// </summary>
        protected virtual int PlaybackLength { get { return 0; } }
        #endregion

        #region Methods - Public

        /// <summary>
        /// すべてのチャンネルを開始します。
        /// </summary>
        public void Start()
        {
            if (Channel == null)
            {
                return;
            }
            // A channel that is still playing is stopped and freed first, so the new start does
            // not run on top of the current playback.
            if (Channel.IsActive())
            {
                Free();
            }
            // PlaybackLength is 0 unless a subclass overrides it.
            Channel.Start(WaveInfo, PlaybackLength);
        }

        /// <summary>
        /// すべての再生を一時停止および再開をします。
        /// </summary>
        /// <param name="flag">一時停止する場合true</param>
        public void Pause(bool flag)
        {
            if (Channel == null)
            {
                return;
            }
            Channel.Pause(flag);
        }

        /// <summary>
        /// すべてのチャンネルを停止します。
        /// </summary>
        public void Stop()
        {
            if (Channel == null)
            {
                return;
            }
            // This only sends note-off and leaves the channel allocated; it is released only by
            // Free, through Start or Dispose.
            Channel.NoteOff();
        }

        /// <summary>
        /// <see cref="PreviewChannelCafe"/>クラスが使用しているすべてのアンマネージ リソースを解放します。
        /// </summary>
        public void Dispose()
        {
            Free();
        }
        #endregion

        #region Methods - Private

        /// <summary>
        /// すべてのチャンネルの割り当てを解除します。
        /// </summary>
        private void Free()
        {
            // A null or inactive channel is skipped, so only an active channel is stopped and
            // freed.
            if (Channel == null || !Channel.IsActive())
            {
                return;
            }
            Channel.Stop();
            Channel.FreeChannel();
        }
        #endregion
    }
}
