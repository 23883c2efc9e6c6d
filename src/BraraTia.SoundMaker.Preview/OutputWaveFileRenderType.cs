namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// 出力のサンプリングレートの種別
    /// </summary>
    public enum OutputWaveFileRenderType
    {
        /// <summary>32kHz</summary>
        k32KHz,
        /// <summary>48kHz</summary>
        k48KHz,
    }
}
