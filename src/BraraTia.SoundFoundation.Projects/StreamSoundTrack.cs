using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// StreamSoundTrack
    /// </summary>
    public class StreamSoundTrack : Component
    {
        public string FilePath { get; set; }
        public int Volume { get; set; }
        public int ChannelCount { get; set; }
        public bool PreviewSoloPlay { get; set; }
        public bool PreviewMute { get; set; }
    }
}
