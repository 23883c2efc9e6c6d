/*
 * Viewer counterpart of the player state watcher. Instead of polling local sounds, it registers
 * its information collection as the target of the shared static GetSoundInformationPacket. Once
 * that packet has been received, each timer call asks MCSSound to fill the collection. It reports
 * itself synchronized while the manager is synchronized with the viewer.
 */
using BraraTia.SoundMaker.Preview.MCS;
using BraraTia.SoundMaker.Preview.MCS.Viewer;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// ビューワ用プレイヤの状態を監視するクラス
    /// </summary>
    public class PlayerStateWatcherForViewerCafe : PlayerStateWatcherCafe
    {
        /// <summary>
        /// ビューワ用プレイヤの状態を監視するオブジェクトを生成する
        /// </summary>
        /// <param name="parent">プレビュープレイヤマネージャ</param>
        public PlayerStateWatcherForViewerCafe(PreviewPlayerManagerCafe parent)
            : base(parent)
        {
            // ビューワから受け取るパケットのターゲットを更新
            GetSoundInformationPacket.Target = _informations;
        }

        /// <summary>
        /// リソースを解放する
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // パケットのターゲットを解除
            if (GetSoundInformationPacket.Target == _informations)
            {
                // The target is static and shared, so it is cleared only while it still points at
                // this watcher's collection; a target set by another instance is left in place.
                GetSoundInformationPacket.Target = null;
            }
        }

        /// <summary>
        /// フレームワーク側のライブプレビュー同期状態を取得する
        /// </summary>
        protected override bool IsSynchronized
        {
            // Reads the same manager flag as the PC watcher but without inverting it, so exactly
            // one of the two kinds reports synchronized.
            get { return _parent.IsSynchronizedViewer; }
        }

        /// <summary>
        /// タイマイベント発火時に呼ばれる
        /// </summary>
        /// <param name="state">状態</param>
        protected override void OnTimer(object state)
        {
            // ビューワ受信後に値を設定する
            if (GetSoundInformationPacket.Received == false)
                return;

            MCSSound.Instance.GetSoundInformations(_informations);
        }
    }
}
