using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// XmlKeyRegion
    /// </summary>
    public class XmlKeyRegion
    {
        public object[] Items { get; set; }
    }
}
