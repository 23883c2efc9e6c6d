/*
 * Converts the project-side PanMode to the runtime PanMode, mapping DUAL and MONO; any other value
 * throws ArgumentException.
 */
namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// パンモード
    /// </summary>
    public static class PanModeEx
    {
        /// <summary>
        /// パンモードを変化させます。
        /// </summary>
        /// <param name="value">変換するパンモード</param>
        public static SoundRuntime.PanMode ToRuntimePanMode( this SoundFoundation.Projects.PanMode value )
        {
            switch ( value )
            {
            case SoundFoundation.Projects.PanMode.DUAL: return SoundRuntime.PanMode.Dual;
            case SoundFoundation.Projects.PanMode.MONO: return SoundRuntime.PanMode.Mono;
            default:
                throw new System.ArgumentException( "invalid pan mode." );
            }
        }
    }
}
