using System;
using BraraTia.SoundFoundation.Conversion.BraraTiaBinary;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Conversion.BraraTiaBinary;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// ApplicationTraits
    /// </summary>
    public class ApplicationTraits : IApplicationTraits
    {
        public ApplicationTraits() { }
        public SoundIntermediateOutputTraits IntermediateOutputTraits { get; set; }
        public SoundProjectConversionTraits ConversionTraits { get; set; }
    }
}
