using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Ctrl
{
    /// <summary>
    /// CtrlPacket
    /// </summary>
    public abstract class CtrlPacket : CommPacket
    {
    }
}
