using System;
using System.Collections.Generic;
using System.IO;

namespace Cyletec.Alto.Foundation.Communications
{
    /// <summary>
    /// IComChannel
    /// </summary>
    public interface IComChannel
    {
        int SendTimeout { set; }
        int ReceiveTimeout { set; }
        Stream GetStream();
        void Close();
    }
}
