// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// パンカーブです。0Db は中央を 0 dB とし、Clamp はさらに 0 dB を上限にします。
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
