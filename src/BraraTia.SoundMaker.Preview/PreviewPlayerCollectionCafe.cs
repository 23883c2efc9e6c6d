using System.Collections.ObjectModel;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビュープレイヤのコレクション
    /// </summary>
    public class PreviewPlayerCollectionCafe : Collection<PreviewPlayerCafe>
    {
    }
}
