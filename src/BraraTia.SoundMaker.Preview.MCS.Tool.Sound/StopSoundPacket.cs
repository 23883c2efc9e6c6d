/*
 * Asks the viewer to stop one preview player using packet type 0x0332 that carries only the player
 * index; Send drops it while CommManager reports no connection.
 */
namespace BraraTia.SoundMaker.Preview.MCS.Tool.Sound
{
    /// <summary>
    /// ビューワのプレビュープレイヤを停止させます
    /// </summary>
    public class StopSoundPacket : PreviewPlayerControlPacket
    {
        public StopSoundPacket(uint previewPlayerIndex)
            : base(previewPlayerIndex)
        {
        }

        public override ushort PacketType
        {
            get { return 0x0332; }
        }

        /// <summary>
        /// 送信します。
        /// </summary>
        public static void Send(uint previewPlayerIndex)
        {
            Send(new StopSoundPacket(previewPlayerIndex));
        }
    }
}
