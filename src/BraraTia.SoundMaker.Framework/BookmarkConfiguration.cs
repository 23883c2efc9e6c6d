namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// ブックマークの設定です。
    /// </summary>
    public class BookmarkConfiguration
    {
    }
}
