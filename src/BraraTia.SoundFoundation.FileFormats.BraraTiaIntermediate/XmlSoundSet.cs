using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// サウンドセットです。ストリームサウンド、ウェーブサウンドセット、シーケンスサウンドセット、サウンドセットバンクを持ちます。
    /// </summary>
    public class XmlSoundSet
    {
        /// <summary>
        /// サウンドセットの要素を取得または設定します。
        /// </summary>
        [XmlElement("StreamSound", typeof(XmlStreamSound))]
        [XmlElement("WaveSoundSet", typeof(XmlWaveSoundSet))]
        [XmlElement("SequenceSoundSet", typeof(XmlSequenceSoundSet))]
        [XmlElement("SoundSetBank", typeof(XmlSoundSetBank))]
        public object[] Items { get; set; } = new object[0];
    }
}
