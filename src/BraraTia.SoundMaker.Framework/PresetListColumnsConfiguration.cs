namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// プリセットリストカラムの設定です。
    /// </summary>
    public class PresetListColumnsConfiguration
    {
    }
}
