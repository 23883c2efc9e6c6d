namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// サウンドプロジェクトファイルの本体です。
    /// </summary>
    public class XmlSoundProjectFileBody
    {
        /// <summary>
        /// サウンドプロジェクトを取得または設定します。
        /// </summary>
        public XmlSoundProject SoundProject { get; set; }
    }
}
