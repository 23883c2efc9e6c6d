using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// PresetListColumnsConfiguration
    /// </summary>
    public class PresetListColumnsConfiguration
    {
    }
}
