namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// プロジェクトの設定です。
    /// </summary>
    public class SoundProjectConfiguration
    {
    }
}
