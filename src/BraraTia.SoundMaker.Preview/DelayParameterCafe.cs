using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// DelayParameterCafe
    /// </summary>
    public class DelayParameterCafe : EffectParameterCafe
    {
        public DelayParameterCafe(EffectIDCafe id) : base(id) { }
        public float DelayTime { get; set; }
        public float MaxDelayTime { get; set; }
        public float Feedback { get; set; }
        public float LPF { get; set; }
        public float OutGain { get; set; }
        public override uint Size { get { throw new NotImplementedException(); } }
        public override MELRATRO.ProtocolSound.ToolSoundEffectType EffectType { get { throw new NotImplementedException(); } }
        public override void Write(BraraTia.SoundMaker.Framework.Preview.Communications.ProtocolSoundWriter writer) { throw new NotImplementedException(); }
    }
}
