/*
 * Asks the viewer to start one preview player using packet type 0x0330 that carries only the
 * player index; Send drops it while CommManager reports no connection.
 */
namespace BraraTia.SoundMaker.Preview.MCS.Tool.Sound
{
    /// <summary>
    /// ビューワのプレビュープレイヤを再生させます
    /// </summary>
    public class PlaySoundPacket : PreviewPlayerControlPacket
    {
        public PlaySoundPacket(uint previewPlayerIndex)
            : base(previewPlayerIndex)
        {
        }

        public override ushort PacketType
        {
            get { return 0x0330; }
        }

        /// <summary>
        /// 送信します。
        /// </summary>
        public static void Send(uint previewPlayerIndex)
        {
            Send(new PlaySoundPacket(previewPlayerIndex));
        }
    }
}
