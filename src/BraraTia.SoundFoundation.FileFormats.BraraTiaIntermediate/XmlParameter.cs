using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// XmlParameter
    /// </summary>
    public class XmlParameter
    {
        public string Name { get; set; }
        public object XmlValue { get; set; }
    }
}
