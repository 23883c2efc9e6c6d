// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// SoundSystemCafe
    /// </summary>
    public static class SoundSystemCafe
    {
        public static void InitSoundSystem(int arg1, int arg2) { throw new NotImplementedException(); }
        public static void ShutdownSoundSystem() { throw new NotImplementedException(); }
        public static void StopAllVoices() { throw new NotImplementedException(); }
        public static void SoundThreadPause(bool pause) { throw new NotImplementedException(); }
        public static void SoundFrameProcess() { throw new NotImplementedException(); }
        public static int GetActiveVoiceCount() { throw new NotImplementedException(); }
        public static void LockSoundThread() { throw new NotImplementedException(); }
        public static void UnlockSoundThread() { throw new NotImplementedException(); }
    }
}
