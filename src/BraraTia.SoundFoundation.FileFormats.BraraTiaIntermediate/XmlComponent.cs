using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// 名前とパラメータを持つ中間ファイルの要素の基底クラスです。
    /// </summary>
    public class XmlComponent
    {
        /// <summary>
        /// 要素の名前を取得または設定します。
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// 要素のパラメータを取得または設定します。
        /// </summary>
        [XmlArray("Parameters")]
        [XmlArrayItem("Parameter")]
        public XmlParameter[] Parameters { get; set; } = new XmlParameter[0];
    }
}
