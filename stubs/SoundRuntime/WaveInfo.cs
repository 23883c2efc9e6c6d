// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// 波形情報です。ボイスが再生する PCM16 データ（チャンネルごと）とループ範囲を表します。
    /// </summary>
    public class WaveInfo
    {
        /// <summary>サンプル形式（Pcm16）。</summary>
        public SampleFormat format;

        /// <summary>ループするかどうか。</summary>
        public bool loopFlag;

        /// <summary>波形のチャンネル数。</summary>
        public int numChannels;

        /// <summary>波形のサンプリングレート [Hz]。</summary>
        public int sampleRate;

        /// <summary>ループ開始フレーム。</summary>
        public uint loopStart;

        /// <summary>ループ終了フレーム（ループしないときはフレーム数）。再生はここで折り返すか終わります。</summary>
        public uint loopEnd;

        /// <summary>元のループ開始フレーム。</summary>
        public uint originalLoopStartFrame;

        /// <summary>チャンネルごとのデータ。dataAddr が 0 でない先頭から（numChannels 個まで）を鳴らします。</summary>
        public ChannelParam[] channelParam;
    }
}
