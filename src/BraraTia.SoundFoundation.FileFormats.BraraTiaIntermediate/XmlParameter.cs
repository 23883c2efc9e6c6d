using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// 中間ファイルのパラメータ (名前と文字列の値) です。
    /// </summary>
    public class XmlParameter
    {
        /// <summary>
        /// パラメータの名前を取得または設定します。
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// パラメータの値を取得または設定します。
        /// </summary>
        [XmlAttribute("Value")]
        public string XmlValue { get; set; }
    }
}
