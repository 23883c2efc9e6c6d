/*
 * Defines a stream sound whose pitch, pan mode and pan curve live in the shared parameter
 * dictionary. It also refreshes each enabled track's channel count from that track's wave file.
 */
using System.Linq;
using BraraTia.SoundFoundation.FileFormats.Wave;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// ストリームサウンドです。子に StreamSoundTrack を持ちます。
    /// </summary>
    public class StreamSound : Sound
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public StreamSound()
        {
            // These defaults are added after the base constructor has already stored Volume 127.
            Parameters["Pitch"] = 1.0f;
            Parameters["PanMode"] = PanMode.DUAL;
            Parameters["PanCurve"] = PanCurve.SQRT;
        }

        /// <summary>
        /// ピッチ (パラメータ "Pitch"、1.0 が原音) を取得または設定します。
        /// </summary>
        public float Pitch
        {
            get { return (float)Parameters["Pitch"]; }
            set { Parameters["Pitch"] = value; }
        }

        /// <summary>
        /// パンモード (パラメータ "PanMode") を取得または設定します。
        /// </summary>
        public PanMode PanMode
        {
            get { return (PanMode)Parameters["PanMode"]; }
            set { Parameters["PanMode"] = value; }
        }

        /// <summary>
        /// パンカーブ (パラメータ "PanCurve") を取得または設定します。
        /// </summary>
        public PanCurve PanCurve
        {
            get { return (PanCurve)Parameters["PanCurve"]; }
            set { Parameters["PanCurve"] = value; }
        }

        /// <summary>
        /// 有効な各トラックのチャンネル数を波形ファイルから読み直します。
        /// </summary>
        public override void UpdateWaveFile()
        {
            // Only enabled StreamSoundTrack children are visited. A missing or unreadable file
            // throws and ends the loop, and tracks handled before it keep their updated counts.
            foreach (var track in Children.OfType<StreamSoundTrack>().Where(item => item.IsEnabled))
            {
                EnsureFileExists(track.FilePath);

                // Each reader is disposed before the next track is read. The track's ChannelCount
                // is overwritten with whatever the opened file reports.
                using (var reader = WaveFileReader.CreateInstance(track.FilePath))
                {
                    track.ChannelCount = reader.Open(track.FilePath).ChannelCount;
                }
            }
        }
    }
}
