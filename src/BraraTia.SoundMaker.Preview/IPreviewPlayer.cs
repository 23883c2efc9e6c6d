using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// IPreviewPlayer
    /// </summary>
    public interface IPreviewPlayer
    {
    }
}
