using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// PreviewWatcherCafe
    /// </summary>
    public abstract class PreviewWatcherCafe : IDisposable
    {
        protected abstract int Period { get; }
        protected abstract bool IsSynchronized { get; }
        protected abstract void OnTimer(object state);
        public void Reset() { throw new NotImplementedException(); }
        public virtual void Dispose() { throw new NotImplementedException(); }
    }
}
