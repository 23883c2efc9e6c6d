using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// SequenceSoundFileType
    /// </summary>
    public enum SequenceSoundFileType
    {
        Text,
        Smf,
    }
}
