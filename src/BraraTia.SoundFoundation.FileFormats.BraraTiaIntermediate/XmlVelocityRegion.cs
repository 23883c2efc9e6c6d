using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Preview;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// XmlVelocityRegion
    /// </summary>
    public class XmlVelocityRegion
    {
        public XmlParameter[] Parameters { get; set; }
    }
}
