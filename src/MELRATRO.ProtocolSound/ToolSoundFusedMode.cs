/*
 * Lists six reverb fused-mode types, numbered from zero in declaration order.
 */
namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// リバーブの後期残響（フューズド）のタイプです。
    /// </summary>
    public enum ToolSoundFusedMode
    {
        Type1 = 0,
        Type2 = 1,
        Type3 = 2,
        Type4 = 3,
        Type5 = 4,
        Type6 = 5,
    }
}
