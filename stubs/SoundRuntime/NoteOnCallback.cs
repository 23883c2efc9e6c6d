// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundRuntime
{
    public delegate ChannelCafe NoteOnCallback(IntPtr seqPlayer, int bankNo, ref NoteOnInfo noteOnInfo, object userData);
}
