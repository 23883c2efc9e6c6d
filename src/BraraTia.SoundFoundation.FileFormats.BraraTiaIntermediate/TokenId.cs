using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// TokenId
    /// </summary>
    public enum TokenId
    {
        END_OF_FILE,
    }
}
