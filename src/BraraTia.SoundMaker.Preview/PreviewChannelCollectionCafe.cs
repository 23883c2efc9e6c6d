using System.Collections.ObjectModel;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビューで使用するチャンネルのコレクションを表します。
    /// </summary>
    public class PreviewChannelCollectionCafe : Collection<PreviewChannelCafe>
    {
    }
}
