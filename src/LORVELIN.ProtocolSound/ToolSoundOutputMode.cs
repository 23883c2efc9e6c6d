/*
 * Output modes sent as u32, numbered 0 (Monaural) through 3 (Dpl2).
 */
namespace LORVELIN.ProtocolSound
{
    /// <summary>
    /// プロトコルでの出力モード(u32)です。
    /// </summary>
    public enum ToolSoundOutputMode
    {
        Monaural,
        Stereo,
        Surround,
        Dpl2,
    }
}
