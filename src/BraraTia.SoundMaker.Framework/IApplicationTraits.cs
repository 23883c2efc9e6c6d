using System;
using BraraTia.SoundFoundation.Conversion.BraraTiaBinary;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// IApplicationTraits
    /// </summary>
    public interface IApplicationTraits
    {
        SoundProjectConversionTraits ConversionTraits { get; }
    }
}
