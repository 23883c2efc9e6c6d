namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// ストリームサウンドのトラックです。
    /// </summary>
    public class XmlStreamSoundTrack : XmlComponent
    {
    }
}
