namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// バンクファイルの本体です。
    /// </summary>
    public class XmlBankFileBody
    {
        /// <summary>
        /// バンクを取得または設定します。
        /// </summary>
        public XmlBank Bank { get; set; }
    }
}
