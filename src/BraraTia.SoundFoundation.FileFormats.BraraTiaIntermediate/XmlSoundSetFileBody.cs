namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// サウンドセットファイルの本体です。
    /// </summary>
    public class XmlSoundSetFileBody
    {
        /// <summary>
        /// サウンドセットを取得または設定します。
        /// </summary>
        public XmlSoundSet SoundSet { get; set; }
    }
}
