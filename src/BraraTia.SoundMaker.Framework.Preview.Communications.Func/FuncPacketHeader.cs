/*
 * Reads a function channel header; the base constructor parses the type, error flag and size.
 */
namespace BraraTia.SoundMaker.Framework.Preview.Communications.Func
{
    /// <summary>
    /// 関数チャンネルで受信したパケットのヘッダ
    /// </summary>
    public class FuncPacketHeader : CommPacketHeader
    {
        public FuncPacketHeader(ProtocolSoundReader reader) : base(reader) { }
    }
}
