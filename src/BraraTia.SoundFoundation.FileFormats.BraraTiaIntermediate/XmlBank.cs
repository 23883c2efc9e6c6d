using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// バンクです。インストルメントを持ちます。
    /// </summary>
    public class XmlBank
    {
        /// <summary>
        /// インストルメント (XmlInstrument) を取得または設定します。
        /// </summary>
        [XmlElement("Instrument", typeof(XmlInstrument))]
        public object[] Items { get; set; } = new object[0];
    }
}
