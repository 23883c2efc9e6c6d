using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// SeqVariableSyncType
    /// </summary>
    public enum SeqVariableSyncType
    {
        Auto500ms = 500,
    }
}
