// Stand-in: Cafe サウンドランタイム (BraraTia.SoundRuntime) の代替です。

using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// SeqFileReaderCafe
    /// </summary>
    public class SeqFileReaderCafe : IDisposable
    {
        public SeqFileReaderCafe(IntPtr seqData) { }
        public bool ReadOffsetByLabel(string label, ref uint offset) { throw new NotImplementedException(); }
        public IntPtr GetFileAddress() { throw new NotImplementedException(); }
        public IntPtr GetBaseAddress() { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }
    }
}
