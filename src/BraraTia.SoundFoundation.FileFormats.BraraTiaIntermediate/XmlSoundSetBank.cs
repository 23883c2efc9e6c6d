namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// サウンドセットバンクです。パラメータ FilePath でバンクファイルを指します。
    /// </summary>
    public class XmlSoundSetBank : XmlComponent
    {
    }
}
