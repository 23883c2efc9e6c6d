using System;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.Cafe.Preview.MCS
{
    /// <summary>
    /// MCSProtocolSoundWriter
    /// </summary>
    public class MCSProtocolSoundWriter : ProtocolSoundWriter
    {
        public MCSProtocolSoundWriter(Stream stream) : base(stream) { }
    }
}
