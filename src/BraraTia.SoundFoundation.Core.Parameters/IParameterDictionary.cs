using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// IParameterDictionary
    /// </summary>
    public interface IParameterDictionary
    {
        event EventHandler<ParameterEventArgs> ParameterValueChanged;
        bool ContainsKey(string key);
    }
}
