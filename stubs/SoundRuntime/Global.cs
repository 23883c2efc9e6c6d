// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// Global
    /// </summary>
    public static class Global
    {
        public const int CHANNEL_COUNT = 0;
        public const int MSEC_PER_FRAME = 0;
        public static void AXInit() { throw new NotImplementedException(); }
        public static void AXQuit() { throw new NotImplementedException(); }
        public static void AIInit(uint outMode) { throw new NotImplementedException(); }
        public static void AIReset() { throw new NotImplementedException(); }
        public static void AXSynthesize(short[] buffer, int sampleRate) { throw new NotImplementedException(); }
    }
}
