namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// エンコードする波形データの形式です。
    /// </summary>
    public class WaveFormat
    {
        /// <summary>1 サンプルのビット数（8 または 16）。</summary>
        public int BitsPerSample { get; set; }

        /// <summary>チャンネル数。</summary>
        public int ChannelCount { get; set; }

        /// <summary>エンコード形式（"PCM"）。</summary>
        public string Encoding { get; set; }

        /// <summary>ループするかどうか。</summary>
        public bool HasLoop { get; set; }

        /// <summary>16 ビットのサンプルがリトルエンディアンかどうか。</summary>
        public bool IsLittleEndian { get; set; }

        /// <summary>サンプルが符号付きかどうか。</summary>
        public bool IsSigned { get; set; }

        /// <summary>元のループ開始フレーム。</summary>
        public int OriginalLoopStartFrame { get; set; }

        /// <summary>元のループ終了フレーム。</summary>
        public int OriginalLoopEndFrame { get; set; }

        /// <summary>ループ開始フレーム。</summary>
        public int LoopStartFrame { get; set; }

        /// <summary>ループ終了フレーム。</summary>
        public int LoopEndFrame { get; set; }

        /// <summary>サンプリングレート [Hz]。</summary>
        public int SamplingRate { get; set; }
    }
}
