/*
 * Converts the project-side PanCurve setting to the runtime's PanCurve, one case per curve. The
 * nine cases are square root, sine/cosine and linear, each in a plain, a 0 dB and a 0 dB clamped
 * form, and each maps to the runtime member of the matching shape.
 */
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// パンカーブ
    /// </summary>
    public static class PanCurveEx
    {
        /// <summary>
        /// パンカーブを変換します。
        /// </summary>
        /// <param name="value">変換するパンカーブ</param>
        public static SoundRuntime.PanCurve ToRuntimePanCurve( this PanCurve value )
        {
            switch ( value )
            {
            case PanCurve.SQRT         : return SoundRuntime.PanCurve.Sqrt;
            case PanCurve.SQRT_0dB     : return SoundRuntime.PanCurve.Sqrt0Db;
            case PanCurve.SQRT_0dB_CLAMP:return SoundRuntime.PanCurve.Sqrt0DbClamp;
            case PanCurve.SINCOS       : return SoundRuntime.PanCurve.SinCos;
            case PanCurve.SINCOS_0dB   : return SoundRuntime.PanCurve.SinCos0Db;
            case PanCurve.SINCOS_0dB_CLAMP    : return SoundRuntime.PanCurve.SinCos0DbClamp;
            case PanCurve.LINEAR       : return SoundRuntime.PanCurve.Linear;
            case PanCurve.LINEAR_0dB   : return SoundRuntime.PanCurve.Linear0Db;
            case PanCurve.LINEAR_0dB_CLAMP: return SoundRuntime.PanCurve.Linear0DbClamp;
            // Any value outside the nine cases, such as an integer cast to PanCurve, throws
            // ArgumentException instead of falling back to a default.
            default:
                throw new System.ArgumentException( "invalid pan curve." );
            }
        }
    }
}
