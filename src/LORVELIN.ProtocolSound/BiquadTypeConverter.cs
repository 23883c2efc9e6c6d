/*
 * Casts a project biquad filter type to the protocol enum by number, so the result matches only
 * while both enums share numbering; unmatched numbers pass through unchecked.
 */
using BraraTia.SoundFoundation.Projects;

namespace LORVELIN.ProtocolSound
{
    /// <summary>
    /// プロジェクトのビクアッドフィルタの種類をプロトコルの値に変換します。
    /// </summary>
    public static class BiquadTypeConverter
    {
        /// <summary>
        /// 変換します(番号はそのまま対応します)。
        /// </summary>
        public static ToolSoundBiquadType ConvertToToolSoundBiquadType(BiquadType biquadType)
        {
            return (ToolSoundBiquadType)biquadType;
        }
    }
}
