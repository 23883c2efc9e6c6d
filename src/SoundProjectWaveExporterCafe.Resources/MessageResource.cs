/*
 * Supplies the fixed English texts that a command-line wave exporter prints for errors and usage
 * help. Each get-only static property returns a string literal, so no culture lookup takes place
 * and every call returns the same text.
 */
namespace SoundProjectWaveExporterCafe.Resources
{
    /// <summary>
    /// コマンドラインのメッセージ文字列です。
    /// </summary>
    public static class MessageResource
    {
        /// <summary>
        /// エラーメッセージの接頭辞です。
        /// </summary>
        public static string CommandLine_ErrorMessage_Error
        {
            // Ends with a space so the specific error text can follow this prefix on the same
            // line.
            get { return "Error: "; }
        }

        /// <summary>
        /// 引数が正しくない場合のメッセージです。
        /// </summary>
        public static string CommandLine_ErrorMessage_Arguments
        {
            get { return "Invalid arguments."; }
        }

        /// <summary>
        /// ファイルが指定されていない場合のメッセージです。
        /// </summary>
        public static string CommandLine_ErrorMessage_NotSpecifiedFile
        {
            get { return "No sound project file is specified."; }
        }

        /// <summary>
        /// ファイルが見つからない場合のメッセージです。
        /// </summary>
        public static string CommandLine_ErrorMessage_NotFoundFile
        {
            // Ends with a colon and a space so the missing file's path can be appended.
            get { return "File not found: "; }
        }

        /// <summary>
        /// 書き出しに失敗した場合のメッセージです。
        /// </summary>
        public static string CommandLine_ErrorMessage_ExporterFailed
        {
            // Carries no detail and no trailing space, unlike the two prefix texts above.
            get { return "Failed to export the waves."; }
        }

        /// <summary>
        /// 使い方の見出しです。
        /// </summary>
        public static string CommandLine_UsageMessage_Usage
        {
            get { return "Usage:"; }
        }

        /// <summary>
        /// 引数の説明です。
        /// </summary>
        public static string CommandLine_UsageMessage_Arguments
        {
            // The trailing "..." shows that more than one project file may be given.
            get { return "[options] <sound project file (.fspj)> ..."; }
        }

        /// <summary>
        /// オプションの見出しです。
        /// </summary>
        public static string CommandLine_UsageMessage_Options
        {
            get { return "Options:"; }
        }

        /// <summary>
        /// -h オプションの説明です。
        /// </summary>
        public static string CommandLine_UsageMessage_Option_h
        {
            get { return "Shows this help."; }
        }

        /// <summary>
        /// -s オプションの説明です。
        /// </summary>
        public static string CommandLine_UsageMessage_Option_s
        {
            get { return "Does not print the names of the written files."; }
        }

        /// <summary>
        /// -m オプションの説明です。
        /// </summary>
        public static string CommandLine_UsageMessage_Option_m
        {
            get { return "Writes monaural files."; }
        }

        /// <summary>
        /// -r オプションの説明です。
        /// </summary>
        public static string CommandLine_UsageMessage_Option_r
        {
            // The 32 kHz default appears only in this text; nothing in this class applies it.
            get { return "Sampling rate of the written files in kHz (default 32)."; }
        }

        /// <summary>
        /// -o オプションの説明です。
        /// </summary>
        public static string CommandLine_UsageMessage_Option_o
        {
            get { return "Folder the files are written to."; }
        }

        /// <summary>
        /// -t オプションの説明です。
        /// </summary>
        public static string CommandLine_UsageMessage_Option_t
        {
            // Likewise, the 30-second default is only stated here.
            get { return "Longest duration of a file in seconds (default 30)."; }
        }

        /// <summary>
        /// 出力フォルダの引数名です。
        /// </summary>
        public static string CommandLine_UsageMessage_OutputFolder
        {
            // Argument name for the output folder as shown in the usage text.
            get { return "folder"; }
        }

        /// <summary>
        /// 秒数の引数名です。
        /// </summary>
        public static string CommandLine_UsageMessage_OutputSeconds
        {
            // Argument name for the duration in seconds.
            get { return "seconds"; }
        }
    }
}
