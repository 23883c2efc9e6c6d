// Stand-in: Cafe サウンドランタイムのノートオンコールバック (BraraTia.SoundRuntime.NoteOnCallback) の代替です。

using System;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// シーケンサがノートごとに呼ぶコールバックです。開始済みのチャンネルか、発音しないときは null を返します。
    /// </summary>
    public delegate ChannelCafe NoteOnCallback(IntPtr seqPlayer, int bankNo, ref NoteOnInfo noteOnInfo, object userData);
}
