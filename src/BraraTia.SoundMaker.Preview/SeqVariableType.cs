namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// シーケンス変数の種類(ビューワとの通信でもこの番号を使う)
    /// </summary>
    public enum SeqVariableType
    {
        /// <summary>無効</summary>
        None = 0,
        /// <summary>グローバル変数</summary>
        Global = 1,
        /// <summary>ローカル変数</summary>
        Local = 2,
        /// <summary>トラック変数</summary>
        Track = 3,
    }
}
