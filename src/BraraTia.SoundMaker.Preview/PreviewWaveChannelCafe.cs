/*
 * Sets up a preview voice for a wave sound from its wave file, with volume scaled from the sound's
 * 0–127 setting and at most the first two channels played. A failed load throws
 * FileNotFoundException if the file is absent, and InvalidDataException otherwise.
 */
using System;
using System.IO;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundMaker.FileFormats;
using BraraTia.SoundRuntime;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// ウェーブサウンドを鳴らすプレビューチャンネルです。
    /// </summary>
    public class PreviewWaveChannelCafe : PreviewChannelCafe
    {
        private const int MaxChannelCount = 2;

        private readonly ChannelCafe _channel;
        private readonly WaveFileManagerCafe.WaveFileInfo _waveFileInfo;

        /// <summary>
        /// ウェーブサウンドの波形ファイルを読み込み、音量を設定したボイスを用意します。
        /// </summary>
        public PreviewWaveChannelCafe(WaveSound sound, ChannelCafe.RendererType rendererType)
        {
            _waveFileInfo = WaveFileManagerCafe.Instance.LoadFile(sound.FilePath);
            if (_waveFileInfo == null)
            {
                if (!File.Exists(sound.FilePath))
                {
                    throw new FileNotFoundException("file not found.", sound.FilePath);
                }
                throw new InvalidDataException("cannot read the wave file: " + sound.FilePath);
            }

            _channel = new ChannelCafe(rendererType);
            // Example: Volume 64 gives 64/127 ≈ 0.50, and 127 gives 1.0.
            _channel.SetUserVolume(sound.Volume / 127.0f);
        }

        /// <summary>
        /// ボイスを取得します。
        /// </summary>
        public override ChannelCafe Channel
        {
            get { return _channel; }
        }

        /// <summary>
        /// 波形情報を取得します。
        /// </summary>
        protected override WaveInfo WaveInfo
        {
            // A mono file gives one channel; a file with more than two channels is cut to channels
            // 0 and 1.
            get { return _waveFileInfo.ToWaveInfo(0, Math.Min(MaxChannelCount, _waveFileInfo.WaveFile.ChannelCount)); }
        }
    }
}
