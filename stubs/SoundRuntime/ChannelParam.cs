// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// チャンネルごとの波形データのパラメータです。dataAddr はリトルエンディアン符号付き 16 ビットのデータ（ピン留めしたバッファ）の 64 ビットアドレスです。
    /// </summary>
    public struct ChannelParam
    {
        public long dataAddr;
    }
}
