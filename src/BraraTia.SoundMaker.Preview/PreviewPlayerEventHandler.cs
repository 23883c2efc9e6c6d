using System;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビュープレイヤのイベントを処理するメソッド
    /// </summary>
    /// <param name="sender">イベントを発生させたプレビュープレイヤ</param>
    /// <param name="e">イベントデータ</param>
    public delegate void PreviewPlayerEventHandler(PreviewPlayerCafe sender, EventArgs e);
}
