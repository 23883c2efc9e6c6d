/*
 * Previews a wave sound through a single channel that Prepare creates, after stopping and
 * disposing any earlier one. Play and Pause throw until Prepare has run, while Stop and
 * SetParameter silently do nothing without a channel.
 */
using System;

using BraraTia.SoundRuntime;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Preview
{
    public class PreviewWaveSoundCafe : PreviewSoundCafe
    {
        PreviewChannelCafe _channel;

        public PreviewWaveSoundCafe(WaveSound sound, OutputWaveFileRenderType samplingRate)
            : base(sound, samplingRate)
        {
        }

        public override PreviewPlayerState State
        {
            // Stopped is reported until Prepare has created a channel.
            get { return _channel != null ? _channel.State : PreviewPlayerState.Stopped; }
        }

        protected WaveSound Sound
        {
            get { return base.Sound as WaveSound; }
        }

        public override void Prepare()
        {
            // Stopping first ensures the old channel is not playing when it is disposed.
            Stop();

            if (_channel != null)
            {
                _channel.Dispose();
            }
            _channel = new PreviewWaveChannelCafe(Sound, RendererType);
        }

        public override void Play()
        {
            if (_channel == null)
            {
                throw new ApplicationException("invalid channel.");
            }

            _channel.Start();
        }

        public override void Pause(bool flag)
        {
            if (_channel == null)
            {
                throw new ApplicationException("invalid channel.");
            }

            _channel.Pause(flag);
        }

        public override void Stop()
        {
            if (_channel == null)
            {
                return;
            }

            _channel.Stop();
        }

        public override void SetParameter(string parameterName)
        {
            if (_channel == null)
            {
                return;
            }

            // The user volume is the sound volume divided by 127: 127 gives 1.0 and 64 gives about
            // 0.504. parameterName is not consulted.
            var volume = Sound.Volume / 127.0f;
            _channel.Channel.SetUserVolume(volume);
        }

        public override void Dispose()
        {
            if (_channel != null)
            {
                _channel.Dispose();
            }
        }
    }
}
