using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>
    /// IDocumentServiceTraits
    /// </summary>
    public interface IDocumentServiceTraits
    {
    }
}
