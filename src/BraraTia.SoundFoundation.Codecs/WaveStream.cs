/*
 * Pairs a WaveFormat with the stream of interleaved sample data that WaveEncoder.Run reads, and
 * owns that stream: Dispose disposes it, after which it can no longer be encoded.
 */
using System;
using System.IO;

namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// 形式つきの波形データのストリームです。
    /// </summary>
    public class WaveStream : IDisposable
    {
        /// <summary>
        /// 形式と波形データ（インターリーブのサンプル列）のストリームを指定して初期化します。
        /// </summary>
        public WaveStream(WaveFormat format, Stream dataStream)
        {
            Format = format;
            DataStream = dataStream;
        }

        /// <summary>
        /// 波形データの形式を取得します。
        /// </summary>
        public WaveFormat Format { get; }

        /// <summary>
        /// 波形データのストリームを取得します。
        /// </summary>
        public Stream DataStream { get; }

        /// <summary>
        /// 波形データのストリームを閉じます。
        /// </summary>
        public void Dispose()
        {
            DataStream.Dispose();
        }
    }
}
