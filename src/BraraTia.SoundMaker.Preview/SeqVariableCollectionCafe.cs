namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// 変数のコレクションを表現します。
    /// </summary>
    public class SeqVariableCollectionCafe : System.Collections.ObjectModel.Collection<SeqVariableCafe>
    {
    }
}
