/*
 * On every timer call, copies the state of each locally playing sound into its player information
 * entry. It reports itself synchronized exactly when the manager is not synchronized with the
 * viewer, the opposite of the viewer watcher.
 */
namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// PC用プレイヤの状態を監視するクラス
    /// </summary>
    public class PlayerStateWatcherForPCCafe : PlayerStateWatcherCafe
    {
        /// <summary>
        /// PC用プレイヤの状態を監視するオブジェクトを生成する
        /// </summary>
        /// <param name="parent">プレビュープレイヤマネージャ</param>
        public PlayerStateWatcherForPCCafe(PreviewPlayerManagerCafe parent)
            : base(parent)
        {
        }

        /// <summary>
        /// フレームワーク側のライブプレビュー同期状態を取得する
        /// </summary>
        protected override bool IsSynchronized
        {
            get { return (false == _parent.IsSynchronizedViewer); }
        }

        /// <summary>
        /// タイマイベント発火時に呼ばれる
        /// </summary>
        /// <param name="state">状態</param>
        protected override void OnTimer(object state)
        {
            foreach (PreviewPlayerInformationCafe info in _informations)
            {
                // Entries with no current sound keep their last state.
                if (info.Sound != null)
                {
                    // The State setter ignores an unchanged value and queues the real update, so
                    // doing this on every tick costs little.
                    info.State = info.Sound.State;
                }
            }
        }
    }
}
