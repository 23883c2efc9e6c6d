namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// ウェーブサウンドです。
    /// </summary>
    public class XmlWaveSound : XmlComponent
    {
    }
}
