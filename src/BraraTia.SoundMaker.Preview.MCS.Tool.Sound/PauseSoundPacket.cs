/*
 * Asks the viewer to pause one preview player, or resume it if paused, using packet type 0x0331
 * that carries only the player index; Send drops it while disconnected.
 */
namespace BraraTia.SoundMaker.Preview.MCS.Tool.Sound
{
    /// <summary>
    /// ビューワのプレビュープレイヤを一時停止させます(一時停止中なら再開させます)
    /// </summary>
    public class PauseSoundPacket : PreviewPlayerControlPacket
    {
        public PauseSoundPacket(uint previewPlayerIndex)
            : base(previewPlayerIndex)
        {
        }

        public override ushort PacketType
        {
            get { return 0x0331; }
        }

        /// <summary>
        /// 送信します。
        /// </summary>
        public static void Send(uint previewPlayerIndex)
        {
            Send(new PauseSoundPacket(previewPlayerIndex));
        }
    }
}
