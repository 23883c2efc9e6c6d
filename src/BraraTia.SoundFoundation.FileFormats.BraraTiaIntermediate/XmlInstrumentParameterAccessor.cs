using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// XmlInstrumentParameterAccessor
    /// </summary>
    public static class XmlInstrumentParameterAccessor
    {
        public static bool IsInstrumentEnabled(XmlInstrument instrument) { throw new NotImplementedException(); }
    }
}
