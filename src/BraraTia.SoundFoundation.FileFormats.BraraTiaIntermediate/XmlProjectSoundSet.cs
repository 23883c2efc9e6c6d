namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// サウンドプロジェクトのサウンドセットの項目です。パラメータ FilePath でサウンドセットファイルを指します。
    /// </summary>
    public class XmlProjectSoundSet : XmlComponent
    {
    }
}
