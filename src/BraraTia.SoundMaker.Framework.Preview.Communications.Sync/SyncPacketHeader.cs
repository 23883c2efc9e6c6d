/*
 * Reads a sync channel header; the base constructor parses the type, error flag and size.
 */
namespace BraraTia.SoundMaker.Framework.Preview.Communications.Sync
{
    /// <summary>
    /// 同期チャンネル(ターゲット → エディタ)で受信したパケットのヘッダ
    /// </summary>
    public class SyncPacketHeader : CommPacketHeader
    {
        public SyncPacketHeader(ProtocolSoundReader reader) : base(reader) { }
    }
}
