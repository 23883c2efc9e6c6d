using System;
using System.Collections.Generic;
using System.IO;

namespace BraraTia.SoundMaker.Framework.Resources
{
    /// <summary>
    /// MessageResource
    /// </summary>
    public static class MessageResource
    {
        public static string Message_TargetBankNotFound { get; set; }
        public static string Message_SequenceStartLabelNotFound { get; set; }
        public static string Message_FailedToPlaySound { get; set; }
        public static string Message_FailedToConvertTextSequence { get; set; }
    }
}
