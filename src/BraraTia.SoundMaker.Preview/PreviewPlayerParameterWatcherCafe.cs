/*
 * Base class for watchers of preview player parameters. It requires the player manager, keeps it
 * for subclasses and gives PreviewWatcherCafe a fixed timer period; the timer work is left to
 * subclasses.
 */
namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレイヤのパラメータを監視するクラス
    /// </summary>
    public abstract class PreviewPlayerParameterWatcherCafe : PreviewWatcherCafe
    {
        private const int DefaultSyncPeriod = 100;

        /// <summary>
        /// プレイヤのパラメータを監視するオブジェクトを生成する
        /// </summary>
        /// <param name="parent">プレビュープレイヤマネージャ</param>
        public PreviewPlayerParameterWatcherCafe(PreviewPlayerManagerCafe parent)
        {
            if (parent == null)
                throw new System.ArgumentNullException("parent");

            _parent = parent;
        }

        /// <summary>
        /// タイマ周期を取得する
        /// </summary>
        protected override int Period
        {
            get { return DefaultSyncPeriod; }
        }

        /// <summary>
        /// Non-null once the constructor returns.
        /// </summary>
        protected PreviewPlayerManagerCafe _parent;
    }
}
