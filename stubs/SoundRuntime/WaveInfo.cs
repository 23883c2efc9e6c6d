// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// WaveInfo
    /// </summary>
    public class WaveInfo
    {
        public SampleFormat format;
        public bool loopFlag;
        public int numChannels;
        public int sampleRate;
        public uint loopStart;
        public uint loopEnd;
        public uint originalLoopStartFrame;
        public ChannelParam[] channelParam;
    }
}
