// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// PanCurve
    /// </summary>
    public enum PanCurve
    {
        Sqrt,
        Sqrt0Db,
        Sqrt0DbClamp,
        SinCos,
        SinCos0Db,
        SinCos0DbClamp,
        Linear,
        Linear0Db,
        Linear0DbClamp,
    }
}
