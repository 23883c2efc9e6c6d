using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundRuntime;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// SeqVariableType
    /// </summary>
    public enum SeqVariableType
    {
        None,
        Global,
        Local,
        Track,
    }
}
