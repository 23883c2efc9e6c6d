using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// サウンドセットファイル (.fsst) のルート要素です。
    /// </summary>
    [XmlRoot("SoundSetFile")]
    public class XmlSoundSetFile
    {
        /// <summary>
        /// 本体を取得または設定します。
        /// </summary>
        public XmlSoundSetFileBody Body { get; set; }
    }
}
