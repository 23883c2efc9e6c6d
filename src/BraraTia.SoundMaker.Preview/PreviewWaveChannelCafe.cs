using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundRuntime;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// PreviewWaveChannelCafe
    /// </summary>
    public class PreviewWaveChannelCafe : PreviewChannelCafe
    {
        public PreviewWaveChannelCafe(WaveSound sound, ChannelCafe.RendererType rendererType) { }
        public override ChannelCafe Channel { get { throw new NotImplementedException(); } }
        protected override WaveInfo WaveInfo { get { throw new NotImplementedException(); } }
    }
}
