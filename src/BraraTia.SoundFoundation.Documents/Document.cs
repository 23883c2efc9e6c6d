namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>
    /// ファイルから読み込んだドキュメントの基底クラスです。
    /// </summary>
    public class Document
    {
        /// <summary>
        /// ドキュメントのファイルの絶対パスを取得または設定します。
        /// </summary>
        public string FilePath { get; set; }
    }
}
