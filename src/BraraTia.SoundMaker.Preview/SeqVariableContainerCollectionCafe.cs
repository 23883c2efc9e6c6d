/*
 * Indexes containers by their ID, so lookups use the ID's field-wise equality and hash. Adding a
 * second container with an equal ID throws.
 */
namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// 変数のコンテナを所有する連想配列を表現します。
    /// </summary>
    public class SeqVariableContainerCollectionCafe : System.Collections.ObjectModel.KeyedCollection<SeqVariableContainerIDCafe, SeqVariableContainerCafe>
    {
        protected override SeqVariableContainerIDCafe GetKeyForItem(SeqVariableContainerCafe item)
        {
            return item.ID;
        }
    }
}
