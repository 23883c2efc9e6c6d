// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// SequenceSoundPlayerCafe
    /// </summary>
    public class SequenceSoundPlayerCafe
    {
        public SequenceSoundPlayerCafe() { }
        public void Initialize() { throw new NotImplementedException(); }
        public void Setup(uint trackFlags, NoteOnCallback callback, object userData) { throw new NotImplementedException(); }
        public void SetSeqData(IntPtr seqData, IntPtr[] banks, IntPtr[] waves, bool[] active, int startOffset) { throw new NotImplementedException(); }
        public void SetVolume(float volume) { throw new NotImplementedException(); }
        public void SetChannelPriority(int priority) { throw new NotImplementedException(); }
        public void Start() { throw new NotImplementedException(); }
        public void Pause(bool flag) { throw new NotImplementedException(); }
        public void Stop() { throw new NotImplementedException(); }
        public bool IsActive() { throw new NotImplementedException(); }
        public bool IsPause() { throw new NotImplementedException(); }
        public bool IsPlayFinished() { throw new NotImplementedException(); }
        public short GetLocalVariable(int varNo) { throw new NotImplementedException(); }
        public void SetLocalVariable(int varNo, short value) { throw new NotImplementedException(); }
        public short GetTrackVariable(int trackNo, int varNo) { throw new NotImplementedException(); }
        public void SetTrackVariable(int trackNo, int varNo, short value) { throw new NotImplementedException(); }
        public static short GetGlobalVariable(int varNo) { throw new NotImplementedException(); }
        public static void SetGlobalVariable(int varNo, short value) { throw new NotImplementedException(); }
    }
}
