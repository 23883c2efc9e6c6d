using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// PreviewManagerCafe
    /// </summary>
    public class PreviewManagerCafe
    {
        public static PreviewManagerCafe Instance { get; set; }
        public Control InvokeControl { get; set; }
    }
}
