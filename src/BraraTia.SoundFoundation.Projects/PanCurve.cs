/*
 * Nine pan curves: SQRT, SINCOS and LINEAR, each plain and with the _0dB and _0dB_CLAMP suffixes.
 */
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// ストリームサウンドのパンカーブです。
    /// </summary>
    public enum PanCurve
    {
        SQRT,
        SQRT_0dB,
        SQRT_0dB_CLAMP,
        SINCOS,
        SINCOS_0dB,
        SINCOS_0dB_CLAMP,
        LINEAR,
        LINEAR_0dB,
        LINEAR_0dB_CLAMP,
    }
}
