/*
 * Base class for watchers that keep each preview player's state information up to date on a timer.
 * It builds on PreviewWatcherCafe and requires the owning player manager. Attach and Detach fill a
 * collection of player information entries, which subclasses read or fill on every timer call.
 */
namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレイヤの状態を監視するクラス
    /// </summary>
    public abstract class PlayerStateWatcherCafe : PreviewWatcherCafe
    {
        /// <summary>
        /// Value returned by Period for the base watcher's timer.
        /// </summary>
        private const int DefaultSyncPeriod = 100;

        /// <summary>
        /// プレイヤの状態を監視するオブジェクトを生成する
        /// </summary>
        /// <param name="parent">プレビュープレイヤマネージャ</param>
        public PlayerStateWatcherCafe(PreviewPlayerManagerCafe parent)
        {
            // Subclasses dereference _parent in IsSynchronized, so a null manager is rejected
            // here.
            if (parent == null)
                throw new System.ArgumentNullException("parent");

            _parent = parent;
        }

        /// <summary>
        /// 新しいプレビュープレイヤ情報を追加する
        /// </summary>
        /// <param name="item">新しいプレビュープレイヤ情報</param>
        public void Attach(PreviewPlayerInformationCafe item)
        {
            // Contains tests the entry itself, so attaching the same entry twice does nothing; a
            // different entry with the same player index still reaches Add, which throws on the
            // duplicate key.
            if (_informations.Contains(item))
                return;

            _informations.Add(item);
        }

        /// <summary>
        /// 追加されたプレビュープレイヤ情報を解除する
        /// </summary>
        /// <param name="item">解除したいプレビュープレイヤ情報</param>
        public void Detach(PreviewPlayerInformationCafe item)
        {
            // Detaching an entry that was never attached is silently ignored.
            if (_informations.Contains(item) == false) 
                return;

            _informations.Remove(item);
        }

        /// <summary>
        /// タイマ周期を取得する
        /// </summary>
        protected override int Period
        {
            get { return DefaultSyncPeriod; }
        }

        #region member variables

        // プレビュープレイヤマネージャ
        protected PreviewPlayerManagerCafe _parent;

        // プレビュープレイヤ情報
        protected PreviewPlayerInformationCollectionCafe _informations = new PreviewPlayerInformationCollectionCafe();

        #endregion
    }
}
