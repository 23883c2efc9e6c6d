/*
 * Sets up a preview voice for one track of a stream sound. It loads the wave file, picks up to two
 * channels starting at an offset, and applies sound and track volume, pitch, pan mode and pan
 * curve. For AAC, the first enabled track's file carries every track's channels, so the offset
 * selects this track's channels inside that shared file. WaveInfo is rebuilt from the loaded file
 * on each access.
 */
using System;
using System.IO;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundMaker.FileFormats;
using BraraTia.SoundMaker.Framework.FileFormats;
using BraraTia.SoundRuntime;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// ストリームサウンドの 1 トラックを鳴らすプレビューチャンネルです。
    /// </summary>
    public class PreviewStreamChannelCafe : PreviewChannelCafe
    {
        private const int MaxChannelCount = 2;

        private readonly ChannelCafe _channel;
        private readonly WaveFileManagerCafe.WaveFileInfo _waveFileInfo;
        private readonly int _channelNoOffset;
        private readonly int _channelCount;

        /// <summary>
        /// トラックの波形ファイルを読み込み、サウンドとトラックの音量、ピッチ、パンモード、パンカーブを設定したボイスを用意します。
        /// </summary>
        /// <param name="streamSoundTrack">鳴らすトラック。</param>
        /// <param name="firstEnabledTrack">最初の有効なトラック（AAC ではこのトラックのファイルが全トラックのチャンネルを持ちます）。</param>
        /// <param name="channelNoOffset">ファイルの中でこのトラックが使う先頭のチャンネル。</param>
        /// <param name="volume">サウンドの音量（0～127）。</param>
        /// <param name="pitch">サウンドのピッチ（1.0 が原音）。</param>
        /// <param name="panMode">パンモード。</param>
        /// <param name="panCurve">パンカーブ。</param>
        /// <param name="rendererType">レンダラの種類。</param>
        public PreviewStreamChannelCafe(StreamSoundTrack streamSoundTrack, StreamSoundTrack firstEnabledTrack, int channelNoOffset, int volume, float pitch, BraraTia.SoundFoundation.Projects.PanMode panMode, BraraTia.SoundFoundation.Projects.PanCurve panCurve, ChannelCafe.RendererType rendererType)
        {
            StreamSoundTrack = streamSoundTrack;

            // The AAC check looks only at the first enabled track; otherwise each track reads its
            // own file.
            var filePath = AACUtil.IsAACFile(firstEnabledTrack.FilePath) ? firstEnabledTrack.FilePath : streamSoundTrack.FilePath;
            _waveFileInfo = WaveFileManagerCafe.Instance.LoadFile(filePath);
            // A failed load becomes FileNotFoundException when the file is absent, and
            // InvalidDataException otherwise.
            if (_waveFileInfo == null)
            {
                if (!File.Exists(filePath))
                {
                    throw new FileNotFoundException("file not found.", filePath);
                }
                throw new InvalidDataException("cannot read the wave file: " + filePath);
            }
            _channelNoOffset = channelNoOffset;
            // Example: a 6-channel file with offset 4 gives min(2, 2) = 2 channels, and offset 5
            // gives 1.
            _channelCount = Math.Min(MaxChannelCount, _waveFileInfo.WaveFile.ChannelCount - channelNoOffset);

            _channel = new ChannelCafe(rendererType);
            // Both volumes are on a 0–127 scale; sound 127 and track 64 give 1 × 64/127 ≈ 0.50.
            _channel.SetUserVolume(volume / 127.0f * (streamSoundTrack.Volume / 127.0f));
            _channel.SetPitch(pitch);
            _channel.SetPanMode(panMode.ToRuntimePanMode());
            _channel.SetPanCurve(panCurve.ToRuntimePanCurve());
        }

        /// <summary>
        /// 鳴らすトラックを取得します。
        /// </summary>
        public StreamSoundTrack StreamSoundTrack { get; }

        /// <summary>
        /// ボイスを取得します。
        /// </summary>
        public override ChannelCafe Channel
        {
            get { return _channel; }
        }

        /// <summary>
        /// トラックのチャンネルの波形情報を取得します。
        /// </summary>
        protected override WaveInfo WaveInfo
        {
            get { return _waveFileInfo.ToWaveInfo(_channelNoOffset, _channelCount); }
        }
    }
}
