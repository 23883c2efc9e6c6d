using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// XmlBankFileBody
    /// </summary>
    public class XmlBankFileBody
    {
        public XmlBank Bank { get; set; }
    }
}
