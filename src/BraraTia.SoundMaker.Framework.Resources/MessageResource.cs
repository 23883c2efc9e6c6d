/*
 * Supplies fixed English message texts as static properties; those containing {0} are composite
 * format strings that take the bank or label name as their single argument.
 */
namespace BraraTia.SoundMaker.Framework.Resources
{
    /// <summary>
    /// フレームワークのメッセージ文字列です。
    /// </summary>
    public static class MessageResource
    {
        /// <summary>
        /// 参照先のバンクが見つからない場合のメッセージです。{0} はバンク名です。
        /// </summary>
        public static string Message_TargetBankNotFound
        {
            // Example: formatting with "Main" gives: The target bank "Main" is not found.
            get { return "The target bank \"{0}\" is not found."; }
        }

        /// <summary>
        /// 開始位置のラベルが見つからない場合のメッセージです。{0} はラベル名です。
        /// </summary>
        public static string Message_SequenceStartLabelNotFound
        {
            get { return "The start label \"{0}\" is not found in the sequence."; }
        }

        /// <summary>
        /// サウンドを再生できない場合のメッセージです。
        /// </summary>
        public static string Message_FailedToPlaySound
        {
            get { return "Failed to play the sound."; }
        }

        /// <summary>
        /// テキストシーケンスのコンバートに失敗した場合のメッセージです。
        /// </summary>
        public static string Message_FailedToConvertTextSequence
        {
            get { return "Failed to convert the text sequence."; }
        }
    }
}
