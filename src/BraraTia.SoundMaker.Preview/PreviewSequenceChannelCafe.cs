using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundRuntime;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// PreviewSequenceChannelCafe
    /// </summary>
    public class PreviewSequenceChannelCafe : PreviewChannelCafe
    {
        public PreviewSequenceChannelCafe(string bankFilePath, ref NoteOnInfo noteOnInfo, ChannelCafe.RendererType rendererType) { }
        public override ChannelCafe Channel { get { throw new NotImplementedException(); } }
        protected override WaveInfo WaveInfo { get { throw new NotImplementedException(); } }
    }
}
