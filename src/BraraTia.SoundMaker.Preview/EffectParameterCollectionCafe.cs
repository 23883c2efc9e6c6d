using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// EffectParameterCollectionCafe
    /// </summary>
    public class EffectParameterCollectionCafe : System.Collections.ObjectModel.Collection<EffectParameterSetCafe>
    {
    }
}
