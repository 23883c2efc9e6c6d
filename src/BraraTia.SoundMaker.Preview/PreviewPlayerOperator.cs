using System;
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// PreviewPlayerOperator
    /// </summary>
    public static class PreviewPlayerOperator
    {
        public static void SetParameter(string parameterName, Sound sound) { throw new NotImplementedException(); }
    }
}
