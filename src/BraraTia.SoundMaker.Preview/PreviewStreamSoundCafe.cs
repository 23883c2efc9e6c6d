/*
 * Previews a stream sound through one runtime channel per selected track, and forwards each start,
 * pause and stop call to every channel in the list. Prepare must run before Play, because it stops
 * and disposes the previous channels and rebuilds the list under the sound-thread lock. Volume is
 * set on each channel with SetUserVolume, dividing the sound and track volumes by 127. Wave export
 * registers a play parameter for this sound only while the base export runs.
 */
using System.Linq;

using BraraTia.SoundRuntime;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundMaker.Framework;

namespace BraraTia.SoundMaker.Preview
{
    public class PreviewStreamSoundCafe : PreviewSoundCafe
    {
        PreviewChannelCollectionCafe _channels = new PreviewChannelCollectionCafe();
        StreamSoundTrack _track;

        public PreviewStreamSoundCafe(StreamSound sound, OutputWaveFileRenderType samplingRate)
            : base(sound, samplingRate)
        {
        }

        public override PreviewPlayerState State
        {
            // Reports the first channel's state, or Stopped while no channel exists.
            get { return (_channels.Count > 0) ? _channels[0].State : PreviewPlayerState.Stopped; }
        }

        protected StreamSound Sound
        {
            get { return base.Sound as StreamSound; }
        }

        public override void OutputWaveFile(string filePath, int maxDuration, bool monaural)
        {
            try
            {
                // The finally removes the parameter even if the export throws.
                PreviewStreamSound.AddPlayParameter(Sound);

                base.OutputWaveFile(filePath, maxDuration, monaural);
            }
            finally
            {
                PreviewStreamSound.RemovePlayParameter(Sound);
            }
        }

        public override void Prepare()
        {
            Stop();

            foreach (var channel in _channels)
            {
                channel.Dispose();
            }
            _channels.Clear();

            // The finally releases the sound-thread lock even if a channel constructor throws.
            SoundSystemCafe.LockSoundThread();
            try
            {
                // This is the first enabled child as a stream track, or null. It is passed to
                // every channel and decides the AAC handling below.
                var track = Sound.Children.FirstOrDefault(item => item.IsEnabled) as StreamSoundTrack;

                if (_track != null)
                {
                    _channels.Add(new PreviewStreamChannelCafe(_track, track, 0, Sound.Volume, Sound.Pitch, Sound.PanMode, Sound.PanCurve, RendererType));
                }
                else
                {
                    // AAC handling needs all three: that first track exists, the configuration
                    // enables AAC, and the track's file is an AAC file.
                    var enabledAAC = null != track && AppConfiguration.EnabledAAC && Framework.FileFormats.AACUtil.IsAACFile(track.FilePath);

                    var channelNoOffset = 0;

                    // Only enabled tracks carrying the PreviewPlayTrack@Temporary key get a
                    // channel.
                    foreach (StreamSoundTrack soundTrack in Sound.Children.Where(item => item.IsEnabled))
                    {
                        if (!soundTrack.Parameters.ContainsKey("PreviewPlayTrack@Temporary"))
                        {
                            continue;
                        }

                        var channel = new PreviewStreamChannelCafe(soundTrack, track, channelNoOffset, Sound.Volume, Sound.Pitch, Sound.PanMode, Sound.PanCurve, RendererType);
                        _channels.Add(channel);

                        // With AAC, channel numbers accumulate: tracks of 2 and 1 channels get
                        // offsets 0 and 2. Otherwise every offset is 0.
                        if (enabledAAC)
                        {
                            channelNoOffset += soundTrack.ChannelCount;
                        }

                        if (soundTrack.Parameters.ContainsKey("PreviewMuteTrack@Temporary"))
                        {
                            channel.Channel.SetUserVolume(0);
                        }
                    }
                }
            }
            finally
            {
                SoundSystemCafe.UnlockSoundThread();
            }
        }

        public override void Play()
        {
            foreach (var channel in _channels)
            {
                channel.Start();
            }
        }

        public override void Pause(bool flag)
        {
            foreach (var channel in _channels)
            {
                channel.Pause(flag);
            }
        }

        public override void MuteChannel(Component component, bool value)
        {
            if (component is StreamSoundTrack)
            {
                var track = component as StreamSoundTrack;
                // Only channels bound to this track change; other component types are ignored.
                foreach (PreviewStreamChannelCafe channel in _channels)
                {
                    if (channel.StreamSoundTrack == track)
                    {
                        if (value)
                        {
                            channel.Channel.SetUserVolume(0);
                        }
                        else
                        {
                            var stream = track.Parent as StreamSound;
                            // For example, sound volume 127 and track volume 64 give 1.0 × 0.504 ≈
                            // 0.504.
                            var volume = stream.Volume / 127.0f * (track.Volume / 127.0f);
                            channel.Channel.SetUserVolume(volume);
                        }
                    }
                }
            }
        }

        public override void Stop()
        {
            foreach (var channel in _channels)
            {
                channel.Stop();
            }
        }

        public override void SetParameter(string parameterName)
        {
            // Every channel is reset to its computed volume, so a muted channel becomes audible
            // again. parameterName is not consulted.
            foreach (PreviewStreamChannelCafe channel in _channels)
            {
                var volume = Sound.Volume / 127.0f * (channel.StreamSoundTrack.Volume / 127.0f);
                channel.Channel.SetUserVolume(volume);
            }
        }

        public override void Dispose()
        {
            // Channels stay in the list after disposal until the next Prepare clears it.
            foreach (var channel in _channels)
            {
                channel.Dispose();
            }
        }
    }
}
