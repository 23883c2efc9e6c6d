using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// FormsBasedInvoker
    /// </summary>
    public class FormsBasedInvoker
    {
    }
}
