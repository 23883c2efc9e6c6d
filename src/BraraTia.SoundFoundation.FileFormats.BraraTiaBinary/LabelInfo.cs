using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// LabelInfo
    /// </summary>
    public class LabelInfo
    {
    }
}
