using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// IEffectParameterCafe
    /// </summary>
    public interface IEffectParameterCafe
    {
    }
}
