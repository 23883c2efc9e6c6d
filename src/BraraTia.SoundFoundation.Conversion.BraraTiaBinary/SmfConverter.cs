using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// SmfConverter
    /// </summary>
    public class SmfConverter
    {
        public SmfConverter(string converterExePath) { }
        public string ConverterExePath { get; set; }
    }
}
