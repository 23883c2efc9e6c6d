namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// サウンドセットドキュメントのライターです。ドキュメントは保存しないため、書き込む製品名と版だけを持ちます。
    /// </summary>
    public class SoundSetDocumentWriterCafe
    {
        /// <summary>
        /// 製品名を取得または設定します。
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 製品の版を取得または設定します。
        /// </summary>
        public string ProductVersion { get; set; }
    }
}
