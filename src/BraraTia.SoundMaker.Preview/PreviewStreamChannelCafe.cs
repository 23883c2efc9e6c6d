using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundRuntime;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// PreviewStreamChannelCafe
    /// </summary>
    public class PreviewStreamChannelCafe : PreviewChannelCafe
    {
        public PreviewStreamChannelCafe(StreamSoundTrack streamSoundTrack, StreamSoundTrack firstEnabledTrack, int channelNoOffset, int volume, float pitch, BraraTia.SoundFoundation.Projects.PanMode panMode, BraraTia.SoundFoundation.Projects.PanCurve panCurve, ChannelCafe.RendererType rendererType) { }
        public StreamSoundTrack StreamSoundTrack { get; set; }
        public override ChannelCafe Channel { get { throw new NotImplementedException(); } }
        protected override WaveInfo WaveInfo { get { throw new NotImplementedException(); } }
    }
}
