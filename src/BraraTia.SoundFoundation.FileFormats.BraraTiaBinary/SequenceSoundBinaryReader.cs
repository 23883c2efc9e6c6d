using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Core.IO;
using BraraTia.ToolDevelopmentKit.Collections;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// SequenceSoundBinaryReader
    /// </summary>
    public class SequenceSoundBinaryReader
    {
        public SequenceSoundBinaryReader() { }
        public IKeyedList<string, LabelInfo> LabelInfos { get; set; }
        public void Parse(BigEndianBinaryReader reader) { throw new NotImplementedException(); }
    }
}
