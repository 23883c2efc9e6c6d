using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Preview
{
    public delegate void PreviewPlayerEventHandler(PreviewPlayerCafe sender, EventArgs e);
}
