using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// バンクのインストルメントです。キーリージョンを持ちます。
    /// </summary>
    public class XmlInstrument : XmlComponent
    {
        /// <summary>
        /// キーリージョン (XmlKeyRegion) を取得または設定します。
        /// </summary>
        [XmlElement("KeyRegion", typeof(XmlKeyRegion))]
        public object[] Items { get; set; } = new object[0];
    }
}
