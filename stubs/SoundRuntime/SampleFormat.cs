// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// 波形データのサンプル形式です。
    /// </summary>
    public enum SampleFormat
    {
        Pcm16,
    }
}
