namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビュープレイヤの状態(ビューワとの通信でもこの番号を使う)
    /// </summary>
    public enum PreviewPlayerState
    {
        /// <summary>サウンドが設定されていない</summary>
        Disabled = 0,
        /// <summary>停止中</summary>
        Stopped = 1,
        /// <summary>再生準備中(ビューワのみ)</summary>
        Preparing = 2,
        /// <summary>再生中</summary>
        Playing = 3,
        /// <summary>一時停止中</summary>
        Paused = 4,
    }
}
