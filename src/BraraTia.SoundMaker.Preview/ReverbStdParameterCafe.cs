using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// ReverbStdParameterCafe
    /// </summary>
    public class ReverbStdParameterCafe : EffectParameterCafe
    {
        public ReverbStdParameterCafe(EffectIDCafe id) : base(id) { }
        public int EarlyMode { get; set; }
        public float PreDelayTimeMax { get; set; }
        public float PreDelayTime { get; set; }
        public MELRATRO.ProtocolSound.ToolSoundFusedMode FusedMode { get; set; }
        public float FusedTime { get; set; }
        public float Coloration { get; set; }
        public float Damping { get; set; }
        public float EarlyGain { get; set; }
        public float FusedGain { get; set; }
        public float OutGain { get; set; }
        public override uint Size { get { throw new NotImplementedException(); } }
        public override MELRATRO.ProtocolSound.ToolSoundEffectType EffectType { get { throw new NotImplementedException(); } }
        public override void Write(BraraTia.SoundMaker.Framework.Preview.Communications.ProtocolSoundWriter writer) { throw new NotImplementedException(); }
    }
}
