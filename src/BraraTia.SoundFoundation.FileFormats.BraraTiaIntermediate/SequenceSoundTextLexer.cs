using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// SequenceSoundTextLexer
    /// </summary>
    public class SequenceSoundTextLexer : IDisposable
    {
        public SequenceSoundTextLexer(string filePath) { }
        public IEnumerable<string> DependFiles { get; set; }
        public TokenId ReadToken() { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }
    }
}
