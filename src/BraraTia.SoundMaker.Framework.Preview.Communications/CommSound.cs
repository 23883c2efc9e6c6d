using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// CommSound
    /// </summary>
    public class CommSound
    {
        public static CommSound Instance { get; set; }
    }
}
