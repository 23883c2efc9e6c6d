using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// MultiChannelReverbParameterCafe
    /// </summary>
    public class MultiChannelReverbParameterCafe : EffectParameterCafe
    {
        public MultiChannelReverbParameterCafe(EffectIDCafe id) : base(id) { }
        public override uint Size { get { throw new NotImplementedException(); } }
        public override MELRATRO.ProtocolSound.ToolSoundEffectType EffectType { get { throw new NotImplementedException(); } }
        public override void Write(BraraTia.SoundMaker.Framework.Preview.Communications.ProtocolSoundWriter writer) { throw new NotImplementedException(); }
    }
}
