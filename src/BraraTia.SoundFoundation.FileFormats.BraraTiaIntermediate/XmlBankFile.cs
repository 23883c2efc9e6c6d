using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// XmlBankFile
    /// </summary>
    public class XmlBankFile
    {
        public XmlBankFileBody Body { get; set; }
    }
}
