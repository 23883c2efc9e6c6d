namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// エフェクトの種別です（値は XML に int で保存され、ビューアにも送られるので変えないでください）。
    /// </summary>
    public enum ToolSoundEffectType
    {
        None = 0,
        ReverbHi = 1,
        ReverbStd = 2,
        Chorus = 3,
        Delay = 4,
        MultiChannelReverb = 5,
        MultiChannelChorus = 6,
        MultiChannelDelay = 7,
    }
}
