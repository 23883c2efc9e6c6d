using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Core.IO
{
    /// <summary>
    /// BigEndianBinaryReader
    /// </summary>
    public class BigEndianBinaryReader
    {
        public static BigEndianBinaryReader Create(Stream stream) { throw new NotImplementedException(); }
    }
}
