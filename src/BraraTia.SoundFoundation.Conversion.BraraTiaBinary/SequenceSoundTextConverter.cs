/*
 * Holds the path of an external converter executable for text sequence sounds; the path is fixed
 * at construction, stored as given without checks, and exposed read-only.
 */
namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// テキストシーケンスサウンドのコンバータです。
    /// </summary>
    public class SequenceSoundTextConverter
    {
        private readonly string _converterExePath;

        /// <summary>
        /// コンバータの実行ファイルのパスを指定してインスタンスを初期化します。
        /// </summary>
        public SequenceSoundTextConverter(string converterExePath)
        {
            _converterExePath = converterExePath;
        }

        /// <summary>
        /// コンバータの実行ファイルのパスを取得します。
        /// </summary>
        public string ConverterExePath
        {
            get { return _converterExePath; }
        }
    }
}
