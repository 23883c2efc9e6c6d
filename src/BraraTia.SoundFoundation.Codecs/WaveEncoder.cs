/*
 * Converts interleaved integer samples into signed 16-bit little-endian data, with one output per
 * channel. It reads the whole data stream into memory and decodes each frame's sample according to
 * the stream's format.
 */
using System.IO;

namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// PCM16 エンコーダーです。8/16 ビット、リトル/ビッグエンディアン、符号付き/なしの入力を、
    /// チャンネルごとのリトルエンディアン符号付き 16 ビットのデータにします。
    /// </summary>
    public class WaveEncoder
    {
        /// <summary>
        /// 波形データをエンコードし、チャンネルごとの出力を返します。
        /// </summary>
        public CodecOutput[] Run(WaveStream stream)
        {
            var format = stream.Format;
            var input = new MemoryStream();
            // CopyTo reads from the stream's current position to its end.
            stream.DataStream.CopyTo(input);
            var data = input.GetBuffer();

            var bytesPerSample = format.BitsPerSample / 8;
            var channelCount = format.ChannelCount;
            // Uses Length, not the buffer size, because GetBuffer may return extra unused bytes. A
            // trailing partial frame is dropped: for example, 10 bytes of 16-bit stereo give 2
            // frames.
            var frameCount = (int)(input.Length / (bytesPerSample * channelCount));

            var outputs = new CodecOutput[channelCount];
            for (var c = 0; c < channelCount; c++)
            {
                var output = new byte[frameCount * 2];
                for (var i = 0; i < frameCount; i++)
                {
                    // Interleaved position: for 16-bit stereo, frame 3 of channel 1 starts at
                    // (3*2+1)*2 = 14.
                    var offset = (i * channelCount + c) * bytesPerSample;
                    int value;
                    if (bytesPerSample == 1)
                    {
                        // Unsigned 8-bit is centered on 128: 0x80 becomes 0 and 0xFF becomes
                        // 127<<8 = 32512.
                        value = format.IsSigned ? (sbyte)data[offset] << 8 : (data[offset] - 128) << 8;
                    }
                    else
                    {
                        value = format.IsLittleEndian
                            ? data[offset] | (data[offset + 1] << 8)
                            : (data[offset] << 8) | data[offset + 1];
                        // Signed input is sign-extended (0xFFFF becomes -1); unsigned input is
                        // shifted down by 32768 (0x0000 becomes -32768).
                        value = format.IsSigned ? (short)value : value - 32768;
                    }

                    // Low byte first, so -1 is written as FF FF.
                    output[i * 2 + 0] = (byte)value;
                    output[i * 2 + 1] = (byte)(value >> 8);
                }
                outputs[c] = new CodecOutput { Data = output };
            }
            return outputs;
        }
    }
}
