/*
 * Declares the two pan modes, DUAL and MONO.
 */
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// ストリームサウンドのパンモードです。
    /// </summary>
    public enum PanMode
    {
        DUAL,
        MONO,
    }
}
