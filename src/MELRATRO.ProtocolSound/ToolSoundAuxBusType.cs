namespace MELRATRO.ProtocolSound
{
    /// <summary>
    /// エフェクトを掛ける AUX バスの種別です（値は XML に int で保存されるので変えないでください）。
    /// </summary>
    public enum ToolSoundAuxBusType
    {
        AuxA = 0,
        AuxB = 1,
        AuxC = 2,
    }
}
