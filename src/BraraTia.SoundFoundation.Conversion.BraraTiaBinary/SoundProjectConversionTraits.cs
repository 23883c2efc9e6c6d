using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// SoundProjectConversionTraits
    /// </summary>
    public class SoundProjectConversionTraits
    {
        public SoundProjectConversionTraits(bool flag) { }
        public SoundIntermediateOutputTraits IntermediateOutputTraits { get; set; }
        public string SequenceSoundTextConverterPath { get; set; }
        public string SmfConverterPath { get; set; }
        public SequenceSoundTextConverter SequenceSoundTextConverter { get; set; }
        public SmfConverter SmfConverter { get; set; }
        public SequenceSoundBinaryReader SequenceSoundBinaryReader { get; set; }
    }
}
