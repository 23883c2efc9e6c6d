/*
 * Protocol biquad filter kinds; None is 0, sent as a u32.
 */
namespace LORVELIN.ProtocolSound
{
    /// <summary>
    /// プロトコルでのビクアッドフィルタの種類(u32)です。
    /// </summary>
    public enum ToolSoundBiquadType
    {
        None,
    }
}
