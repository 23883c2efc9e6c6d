// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// ChannelCafe
    /// </summary>
    public class ChannelCafe
    {
        public bool IsActive() { throw new NotImplementedException(); }
        public bool IsPause() { throw new NotImplementedException(); }
        public void Start(WaveInfo waveInfo, int length) { throw new NotImplementedException(); }
        public void Pause(bool flag) { throw new NotImplementedException(); }
        public void NoteOff() { throw new NotImplementedException(); }
        public void Stop() { throw new NotImplementedException(); }
        public void FreeChannel() { throw new NotImplementedException(); }
        public void SetUserVolume(float volume) { throw new NotImplementedException(); }

        /// <summary>
        /// RendererType
        /// </summary>
        public enum RendererType
        {
            k32Khz,
            k48Khz,
        }
    }
}
