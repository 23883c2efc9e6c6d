using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.FileFormats;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// SequenceSound
    /// </summary>
    public class SequenceSound : Sound
    {
        public string FilePath { get; set; }
        public SequenceSoundFileType FileType { get; set; }
        public string StartPosition { get; set; }
        public int ChannelPriority { get; set; }
        public IList<SoundSetBankReference> SoundSetBankReferences { get; set; }
        public IList<SoundSetBank> SoundSetBanks { get; set; }
    }
}
