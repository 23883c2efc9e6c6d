using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// SequenceSoundTextConverter
    /// </summary>
    public class SequenceSoundTextConverter
    {
        public SequenceSoundTextConverter(string converterExePath) { }
        public string ConverterExePath { get; set; }
    }
}
