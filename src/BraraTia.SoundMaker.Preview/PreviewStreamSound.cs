using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// PreviewStreamSound
    /// </summary>
    public static class PreviewStreamSound
    {
        public static void AddPlayParameter(StreamSound sound) { throw new NotImplementedException(); }
        public static void RemovePlayParameter(StreamSound sound) { throw new NotImplementedException(); }
    }
}
