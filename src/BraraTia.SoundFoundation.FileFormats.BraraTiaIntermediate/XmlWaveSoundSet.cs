using System.Xml.Serialization;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// ウェーブサウンドセットです。ウェーブサウンドを持ちます。
    /// </summary>
    public class XmlWaveSoundSet : XmlComponent
    {
        /// <summary>
        /// ウェーブサウンド (XmlWaveSound) を取得または設定します。
        /// </summary>
        [XmlElement("WaveSound", typeof(XmlWaveSound))]
        public object[] Items { get; set; } = new object[0];
    }
}
