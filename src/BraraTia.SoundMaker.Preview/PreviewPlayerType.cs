namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビュープレイヤの種類
    /// </summary>
    public enum PreviewPlayerType
    {
        /// <summary>プレイヤ未作成</summary>
        Unknown,
        /// <summary>PC で再生するプレイヤ</summary>
        PCPlayer,
        /// <summary>ビューワ(実機)で再生するプレイヤ</summary>
        ViewerPlayer,
    }
}
