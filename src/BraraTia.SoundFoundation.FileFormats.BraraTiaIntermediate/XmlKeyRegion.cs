using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// インストルメントのキーリージョン (KeyMin～KeyMax) です。ベロシティリージョンを持ちます。
    /// </summary>
    public class XmlKeyRegion : XmlComponent
    {
        /// <summary>
        /// ベロシティリージョン (XmlVelocityRegion) を取得または設定します。
        /// </summary>
        [XmlElement("VelocityRegion", typeof(XmlVelocityRegion))]
        public object[] Items { get; set; } = new object[0];
    }
}
