using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// シーケンスサウンドセットです。シーケンスサウンドを持ちます。
    /// </summary>
    public class XmlSequenceSoundSet : XmlComponent
    {
        /// <summary>
        /// シーケンスサウンド (XmlSequenceSound) を取得または設定します。
        /// </summary>
        [XmlElement("SequenceSound", typeof(XmlSequenceSound))]
        public object[] Items { get; set; } = new object[0];
    }
}
