using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// PreviewPlayerState
    /// </summary>
    public enum PreviewPlayerState
    {
        Disabled,
        Stopped,
        Preparing,
        Playing,
        Paused,
    }
}
