namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// シーケンス変数の同期方法(値が同期周期のミリ秒)
    /// </summary>
    public enum SeqVariableSyncType
    {
        /// <summary>500 ミリ秒ごとに自動で同期する</summary>
        Auto500ms = 500,
    }
}
