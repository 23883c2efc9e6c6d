using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// SoundSetBankReference
    /// </summary>
    public class SoundSetBankReference
    {
        public string TargetName { get; set; }
    }
}
