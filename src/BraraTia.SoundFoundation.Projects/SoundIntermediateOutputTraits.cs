using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// SoundIntermediateOutputTraits
    /// </summary>
    public class SoundIntermediateOutputTraits
    {
        public string SoundProjectDocumentTypeName { get; set; }
        public string SoundSetDocumentTypeName { get; set; }
        public string BankDocumentTypeName { get; set; }
        public string SoundProjectFileExtension { get; set; }
        public string SoundSetFileExtension { get; set; }
        public string BankFileExtension { get; set; }
        public string TextSequenceSoundFileExtension { get; set; }
        public string BankIncludeFileExtension { get; set; }
        public string SoundIDCppHeaderFileExtension { get; set; }
    }
}
