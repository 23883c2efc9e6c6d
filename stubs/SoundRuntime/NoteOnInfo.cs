// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// NoteOnInfo
    /// </summary>
    public struct NoteOnInfo
    {
        public int prgNo;
        public int key;
        public int velocity;
    }
}
