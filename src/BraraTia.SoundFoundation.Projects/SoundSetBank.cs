using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// SoundSetBank
    /// </summary>
    public class SoundSetBank : Component
    {
        public string FilePath { get; set; }
    }
}
