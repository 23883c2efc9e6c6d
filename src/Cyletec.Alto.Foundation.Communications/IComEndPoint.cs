using System;
using System.Collections.Generic;
using System.IO;

namespace Cyletec.Alto.Foundation.Communications
{
    /// <summary>
    /// IComEndPoint
    /// </summary>
    public interface IComEndPoint
    {
        bool IsConnected { get; }
        IComChannel OpenChannel(object port);
        void Disconnect();
    }
}
