using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// ChorusParameterCafe
    /// </summary>
    public class ChorusParameterCafe : EffectParameterCafe
    {
        public ChorusParameterCafe(EffectIDCafe id) : base(id) { }
        public float DelayTime { get; set; }
        public float Depth { get; set; }
        public float Rate { get; set; }
        public float Feedback { get; set; }
        public float OutGain { get; set; }
        public override uint Size { get { throw new NotImplementedException(); } }
        public override MELRATRO.ProtocolSound.ToolSoundEffectType EffectType { get { throw new NotImplementedException(); } }
        public override void Write(BraraTia.SoundMaker.Framework.Preview.Communications.ProtocolSoundWriter writer) { throw new NotImplementedException(); }
    }
}
