using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Preview;

namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// ビューワのプレビュープレイヤ 1 つの情報(4 バイト: 状態 u32)です。
    /// </summary>
    public struct ToolSoundPreviewSoundInfomation
    {
        /// <summary>
        /// 読み込まれるバイト数
        /// </summary>
        public const int Size = 4;

        public PreviewPlayerState state;

        /// <summary>
        /// 読み込みます。
        /// </summary>
        public void Read(ProtocolSoundReader reader)
        {
            state = (PreviewPlayerState)reader.ReadUInt32();
        }
    }
}
