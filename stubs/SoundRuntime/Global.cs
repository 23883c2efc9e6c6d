// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。
// AX（ボイスの合成）と AI（オーディオ出力）の入口だけを持つ簡単なレンダラです。出力デバイスはありません。

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// サウンドランタイムの AX / AI 関数と定数です。
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// 出力のチャンネル数です（インターリーブのステレオ）。
        /// </summary>
        public const int CHANNEL_COUNT = 2;

        /// <summary>
        /// 1 フレームの長さ [ms] です。
        /// </summary>
        public const int MSEC_PER_FRAME = 3;

        /// <summary>
        /// AX を初期化します。すべてのボイスを解放します。
        /// </summary>
        public static void AXInit()
        {
            ChannelCafe.StopAll();
        }

        /// <summary>
        /// AX を終了します。すべてのボイスを解放します。
        /// </summary>
        public static void AXQuit()
        {
            ChannelCafe.StopAll();
        }

        /// <summary>
        /// オーディオ出力を初期化します。出力デバイスがないため何もしません。
        /// </summary>
        public static void AIInit(uint outMode)
        {
        }

        /// <summary>
        /// オーディオ出力を終了します。出力デバイスがないため何もしません。
        /// </summary>
        public static void AIReset()
        {
        }

        /// <summary>
        /// 有効なすべてのボイスを 1 フレーム分ミックスし、クリップしたインターリーブのステレオで buffer に書き込みます。
        /// </summary>
        /// <param name="buffer">出力先（CHANNEL_COUNT * MSEC_PER_FRAME * sampleRate / 1000 個）。</param>
        /// <param name="sampleRate">出力のサンプリングレート [Hz]。</param>
        public static void AXSynthesize(short[] buffer, int sampleRate)
        {
            var frameCount = buffer.Length / CHANNEL_COUNT;
            var mix = new double[frameCount * CHANNEL_COUNT];

            ChannelCafe.MixAll(mix, frameCount, sampleRate);

            for (var i = 0; i < mix.Length; i++)
            {
                var value = System.Math.Round(mix[i]);
                buffer[i] = (short)(value > short.MaxValue ? short.MaxValue : value < short.MinValue ? short.MinValue : value);
            }
        }
    }
}
