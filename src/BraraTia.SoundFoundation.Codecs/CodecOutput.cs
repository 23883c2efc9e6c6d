using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Profile;

namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// CodecOutput
    /// </summary>
    public class CodecOutput
    {
        public byte[] Data { get; set; }
    }
}
