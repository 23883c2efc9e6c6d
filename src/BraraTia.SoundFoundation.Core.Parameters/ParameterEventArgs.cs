using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// ParameterEventArgs
    /// </summary>
    public class ParameterEventArgs : EventArgs
    {
        public string Key { get; set; }
    }
}
