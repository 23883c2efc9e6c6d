namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// シーケンスサウンドです。
    /// </summary>
    public class XmlSequenceSound : XmlComponent
    {
    }
}
