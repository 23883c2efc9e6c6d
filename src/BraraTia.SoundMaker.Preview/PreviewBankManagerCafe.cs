using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// PreviewBankManagerCafe
    /// </summary>
    public class PreviewBankManagerCafe
    {
    }
}
