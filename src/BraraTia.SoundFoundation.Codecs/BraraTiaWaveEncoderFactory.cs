/*
 * A singleton factory that maps an encoding name to a new WaveEncoder.
 */
using System;

namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// 波形エンコーダーを作成するファクトリです。
    /// </summary>
    public class BraraTiaWaveEncoderFactory
    {
        private static readonly BraraTiaWaveEncoderFactory _instance = new BraraTiaWaveEncoderFactory();

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        public static BraraTiaWaveEncoderFactory Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// エンコード形式を指定してエンコーダーを作成します。"PCM"（PCM16）だけを扱います。
        /// </summary>
        public WaveEncoder Create(string encoding)
        {
            // Exact, case-sensitive match, so "pcm" or null also throw NotSupportedException; each
            // accepted call returns a new encoder.
            if (encoding != "PCM")
            {
                throw new NotSupportedException("unsupported encoding: " + encoding);
            }
            return new WaveEncoder();
        }
    }
}
