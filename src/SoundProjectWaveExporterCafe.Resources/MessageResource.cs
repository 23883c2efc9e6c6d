using System;
using System.Collections.Generic;
using System.IO;

namespace SoundProjectWaveExporterCafe.Resources
{
    /// <summary>
    /// MessageResource
    /// </summary>
    public static class MessageResource
    {
        public static string CommandLine_ErrorMessage_Error { get; set; }
        public static string CommandLine_ErrorMessage_Augments { get; set; }
        public static string CommandLine_ErrorMessage_NotSpecifiedFile { get; set; }
        public static string CommandLine_ErrorMessage_NotFoundFile { get; set; }
        public static string CommandLine_ErrorMessage_ExporterFaied { get; set; }
        public static string CommandLine_UsageMessage_Usage { get; set; }
        public static string CommandLine_UsageMessage_Augments { get; set; }
        public static string CommandLine_UsageMessage_Options { get; set; }
        public static string CommandLine_UsageMessage_Option_h { get; set; }
        public static string CommandLine_UsageMessage_Option_s { get; set; }
        public static string CommandLine_UsageMessage_Option_m { get; set; }
        public static string CommandLine_UsageMessage_Option_r { get; set; }
        public static string CommandLine_UsageMessage_Option_o { get; set; }
        public static string CommandLine_UsageMessage_Option_t { get; set; }
        public static string CommandLine_UsageMessage_OutputFolder { get; set; }
        public static string CommandLine_UsageMessage_OutputSeconds { get; set; }
    }
}
