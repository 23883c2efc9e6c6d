using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// サウンドプロジェクトファイル (.fspj) のルート要素です。
    /// </summary>
    [XmlRoot("SoundProjectFile")]
    public class XmlSoundProjectFile
    {
        /// <summary>
        /// 本体を取得または設定します。
        /// </summary>
        public XmlSoundProjectFileBody Body { get; set; }
    }
}
