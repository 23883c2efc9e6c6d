using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// BookmarkConfiguration
    /// </summary>
    public class BookmarkConfiguration
    {
    }
}
