/*
 * Lists the filter kinds; only None is declared.
 */
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// プレビュープレイヤのビクアッドフィルタの種類です。
    /// </summary>
    public enum BiquadType
    {
        None,
    }
}
