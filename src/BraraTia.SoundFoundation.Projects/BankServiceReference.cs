using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// BankServiceReference
    /// </summary>
    public class BankServiceReference
    {
        public BankService Target { get; set; }
        public void Close() { throw new NotImplementedException(); }
    }
}
