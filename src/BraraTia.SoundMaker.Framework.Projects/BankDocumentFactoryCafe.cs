using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// BankDocumentFactoryCafe
    /// </summary>
    public class BankDocumentFactoryCafe
    {
        public BankDocumentFactoryCafe() { }
    }
}
