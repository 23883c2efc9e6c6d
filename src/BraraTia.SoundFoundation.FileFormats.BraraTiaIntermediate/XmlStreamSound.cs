using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// ストリームサウンドです。トラックを持ちます。
    /// </summary>
    public class XmlStreamSound : XmlComponent
    {
        /// <summary>
        /// トラック (XmlStreamSoundTrack) を取得または設定します。
        /// </summary>
        [XmlElement("StreamSoundTrack", typeof(XmlStreamSoundTrack))]
        public object[] Items { get; set; } = new object[0];
    }
}
