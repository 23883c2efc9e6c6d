// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// PanMode
    /// </summary>
    public enum PanMode
    {
        Dual,
        Mono,
    }
}
