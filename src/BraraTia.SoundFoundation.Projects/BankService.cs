using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// BankService
    /// </summary>
    public class BankService
    {
        public IEnumerable<Instrument> Instruments { get; set; }
    }
}
