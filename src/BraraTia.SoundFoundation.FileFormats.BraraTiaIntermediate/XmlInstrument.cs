using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// XmlInstrument
    /// </summary>
    public class XmlInstrument
    {
        public object[] Items { get; set; }
    }
}
