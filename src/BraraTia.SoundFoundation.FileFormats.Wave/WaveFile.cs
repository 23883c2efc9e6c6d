namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    /// <summary>
    /// 波形ファイルの形式（チャンネル数、サンプリングレート、ビット数、フレーム数、ループ）を表します。
    /// </summary>
    public class WaveFile
    {
        /// <summary>
        /// ループするかどうかを取得または設定します。
        /// </summary>
        public bool IsLoop { get; set; }

        /// <summary>
        /// ループ開始フレームを取得または設定します。
        /// </summary>
        public long LoopStartFrame { get; set; }

        /// <summary>
        /// ループ終了フレーム（このフレームの手前までがループ）を取得または設定します。
        /// </summary>
        public long LoopEndFrame { get; set; }

        /// <summary>
        /// フレーム数を取得または設定します。
        /// </summary>
        public long FrameCount { get; set; }

        /// <summary>
        /// 1 サンプルのビット数を取得または設定します。
        /// </summary>
        public int SampleBit { get; set; }

        /// <summary>
        /// チャンネル数を取得または設定します。
        /// </summary>
        public int ChannelCount { get; set; }

        /// <summary>
        /// サンプリングレート [Hz] を取得または設定します。
        /// </summary>
        public int SampleRate { get; set; }
    }
}
