using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace LORVELIN.ProtocolSound
{
    /// <summary>
    /// ToolSoundPreviewPlayerParameter
    /// </summary>
    public class ToolSoundPreviewPlayerParameter
    {
        public uint previewPlayerIndex;
        public float volume;
        public float pitch;
        public float pan;
        public float surroundPan;
        public float mainPan;
        public float mainSurroundPan;
        public float drcPan;
        public float drcSurroundPan;
        public float lpfFrequency;
        public ToolSoundBiquadType biquadType;
        public float biquadValue;
        public uint startOffsetTime;
        public int mainOutEnabled;
        public int drcOutEnabled;
        public int remote0OutEnabled;
        public int remote1OutEnabled;
        public int remote2OutEnabled;
        public int remote3OutEnabled;
        public float mainOutVolume;
        public float drcOutVolume;
        public float remote0OutVolume;
        public float remote1OutVolume;
        public float remote2OutVolume;
        public float remote3OutVolume;
        public float mainSend;
        public float effectAuxASend;
        public float effectAuxBSend;
        public float effectAuxCSend;
        public float mainMainSend;
        public float mainEffectAuxASend;
        public float mainEffectAuxBSend;
        public float mainEffectAuxCSend;
        public float drcMainSend;
        public float drcEffectAuxASend;
        public float drcEffectAuxBSend;
        public float drcEffectAuxCSend;
        public int fadeInFrames;
        public int fadeOutFrames;
        public int pauseFadeFrames;
        public bool[] tracksMute;
        public float[] tracksVolume;
        public void Write(ProtocolSoundWriter writer) { throw new NotImplementedException(); }
    }
}
