/*
 * Reads a control channel header; the base constructor parses the type, error flag and size.
 */
namespace BraraTia.SoundMaker.Framework.Preview.Communications.Ctrl
{
    /// <summary>
    /// コントロールチャンネルで受信したパケットのヘッダ
    /// </summary>
    public class CtrlPacketHeader : CommPacketHeader
    {
        public CtrlPacketHeader(ProtocolSoundReader reader) : base(reader) { }
    }
}
