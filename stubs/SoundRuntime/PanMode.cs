// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// パンモードです。Dual はステレオの L/R をそれぞれ左右に置いてパンで動かし、Mono は両チャンネルをパンの位置に置きます。
    /// </summary>
    public enum PanMode
    {
        Dual,
        Mono,
    }
}
