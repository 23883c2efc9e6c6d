using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    /// <summary>
    /// WaveFileWav
    /// </summary>
    public class WaveFileWav : WaveFile
    {
    }
}
