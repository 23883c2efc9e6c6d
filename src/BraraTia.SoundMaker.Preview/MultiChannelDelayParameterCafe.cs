using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// MultiChannelDelayParameterCafe
    /// </summary>
    public class MultiChannelDelayParameterCafe : EffectParameterCafe
    {
        public MultiChannelDelayParameterCafe(EffectIDCafe id) : base(id) { }
        public override uint Size { get { throw new NotImplementedException(); } }
        public override MELRATRO.ProtocolSound.ToolSoundEffectType EffectType { get { throw new NotImplementedException(); } }
        public override void Write(BraraTia.SoundMaker.Framework.Preview.Communications.ProtocolSoundWriter writer) { throw new NotImplementedException(); }
    }
}
