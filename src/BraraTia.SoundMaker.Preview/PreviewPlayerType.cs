using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// PreviewPlayerType
    /// </summary>
    public enum PreviewPlayerType
    {
        Unknown,
        PCPlayer,
        ViewerPlayer,
    }
}
