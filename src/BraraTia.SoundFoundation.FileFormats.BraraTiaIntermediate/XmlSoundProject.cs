using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// サウンドプロジェクトです。サウンドセットの項目を持ちます。
    /// </summary>
    public class XmlSoundProject
    {
        /// <summary>
        /// サウンドセットの項目 (XmlProjectSoundSet) を取得または設定します。
        /// </summary>
        [XmlElement("SoundSet", typeof(XmlProjectSoundSet))]
        public object[] Items { get; set; } = new object[0];
    }
}
