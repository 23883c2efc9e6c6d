using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// IKeyedList
    /// </summary>
    public interface IKeyedList<TKey, TValue>
    {
    }
}
