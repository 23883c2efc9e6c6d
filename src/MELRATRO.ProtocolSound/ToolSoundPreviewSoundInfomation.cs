using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Preview;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// ToolSoundPreviewSoundInfomation
    /// </summary>
    public struct ToolSoundPreviewSoundInfomation
    {
        public PreviewPlayerState state;
        public void Read(ProtocolSoundReader reader) { throw new NotImplementedException(); }
    }
}
