using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// SoundProjectService
    /// </summary>
    public class SoundProjectService
    {
        public SoundProjectService(DocumentService documentService, SoundIntermediateOutputTraits traits) { }
        public ComponentDictionary ComponentDictionary { get; set; }
        public IEnumerable<StreamSound> StreamSounds { get; set; }
        public IEnumerable<WaveSound> WaveSounds { get; set; }
        public IEnumerable<SequenceSound> SequenceSounds { get; set; }
        public void Open(string filePath) { throw new NotImplementedException(); }
    }
}
