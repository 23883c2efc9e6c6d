using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Windows.Forms;

namespace BraraTia.SoundMaker.Preview.Service
{
    /// <summary>
    /// RealtimeEditService
    /// </summary>
    public class RealtimeEditService
    {
        public RealtimeEditService(BraraTia.SoundFoundation.Windows.Forms.FormsBasedInvoker invoker) { }
    }
}
