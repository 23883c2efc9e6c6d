/*
 * Builds a runtime WaveInfo for one- or two-channel 16-bit PCM playback from a WaveFileInfo,
 * choosing a window of its channel data by start index and count. Loop points are copied only when
 * looping is on and the loop is non-empty; otherwise playback runs from frame 0 to the file's
 * frame count.
 */
using System;

using static BraraTia.SoundMaker.FileFormats.WaveFileManagerCafe;
using BraraTia.SoundRuntime;

namespace BraraTia.SoundMaker.Preview
{
    public static class WaveFileInfoEx
    {
        private const int MaxChannelCount = 2;

        /// <summary>
        /// WAVE ファイルの情報を WaveInfo クラスに変換します。
        /// </summary>
        /// <param name="value">WAVE ファイルの情報。</param>
        /// <param name="channelIndexStart">使用するデータ列のインデックスの先頭。</param>
        /// <param name="channelCount">使用するデータ列の数。</param>
        public static WaveInfo ToWaveInfo( this WaveFileInfo value, int channelIndexStart, int channelCount )
        {
            // Only the upper bound is checked, so any count above 2 throws.
            if ( channelCount > MaxChannelCount )
            {
                throw new ArgumentException( "channelCount" );
            }

            var waveFile  = value.WaveFile;
            // A loop whose start equals its end counts as no loop: with IsLoop true and both
            // points at 1000, loopFlag is false, loopStart is 0 and loopEnd is the frame count.
            var isLoop     = value.IsLoop && !( value.LoopStartFrame == value.LoopEndFrame );
            var waveInfo   = new WaveInfo();

            waveInfo.format                  = SampleFormat.Pcm16;
            waveInfo.loopFlag                = isLoop;
            waveInfo.numChannels             = channelCount;
            waveInfo.sampleRate              = waveFile.SampleRate;
            waveInfo.loopStart               = (uint)( isLoop ? value.LoopStartFrame : 0 );
            waveInfo.loopEnd                 = (uint)( isLoop ? value.LoopEndFrame : waveFile.FrameCount );
            waveInfo.originalLoopStartFrame  = (uint)( isLoop ? value.OriginalLoopStartFrame : 0 );
            // The array always has two entries; with channelCount 1 the second keeps its default.
            waveInfo.channelParam            = new ChannelParam[MaxChannelCount];

            for ( var i = 0; i < channelCount; i++ )
            {
                // With channelIndexStart 2 and channelCount 2, entries 0 and 1 get the addresses
                // of data columns 2 and 3.
                waveInfo.channelParam[i].dataAddr = value.GetWaveDataAddr( channelIndexStart + i );
            }

            return waveInfo;
        }
    }
}
