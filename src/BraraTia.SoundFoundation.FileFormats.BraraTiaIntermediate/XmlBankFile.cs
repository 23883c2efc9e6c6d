using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// バンクファイル (.fbnk) のルート要素です。
    /// </summary>
    [XmlRoot("BankFile")]
    public class XmlBankFile
    {
        /// <summary>
        /// 本体を取得または設定します。
        /// </summary>
        public XmlBankFileBody Body { get; set; }
    }
}
