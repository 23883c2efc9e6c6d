using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// XmlBank
    /// </summary>
    public class XmlBank
    {
        public object[] Items { get; set; }
    }
}
