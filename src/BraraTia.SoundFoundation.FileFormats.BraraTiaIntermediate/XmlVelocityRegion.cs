namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// キーリージョンのベロシティリージョン (VelocityMin～VelocityMax) です。波形ファイルを指します。
    /// </summary>
    public class XmlVelocityRegion : XmlComponent
    {
    }
}
