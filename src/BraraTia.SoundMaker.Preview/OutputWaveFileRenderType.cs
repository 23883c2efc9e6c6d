using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// OutputWaveFileRenderType
    /// </summary>
    public enum OutputWaveFileRenderType
    {
        k32KHz,
        k48KHz,
    }
}
