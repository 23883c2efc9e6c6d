using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// WaveSound
    /// </summary>
    public class WaveSound : Sound
    {
    }
}
