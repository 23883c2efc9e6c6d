using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビュープレイヤが提供する操作
    /// </summary>
    public interface IPreviewPlayer
    {
        /// <summary>
        /// プレイヤのインデックス
        /// </summary>
        uint Index { get; }

        /// <summary>
        /// プレイヤの状態
        /// </summary>
        PreviewPlayerState State { get; }

        /// <summary>
        /// プレイヤが持つサウンド
        /// </summary>
        Sound Item { get; set; }

        /// <summary>
        /// サウンドを設定して再生する
        /// </summary>
        void Play(Sound item);

        /// <summary>
        /// 一時停止する(一時停止中なら再開する)
        /// </summary>
        void Pause();

        /// <summary>
        /// 停止する
        /// </summary>
        void Stop();

        /// <summary>
        /// 指定サウンドを再生中なら、そのパラメータの変更を反映する
        /// </summary>
        void SetParameter(string parameterName, Sound item);
    }
}
