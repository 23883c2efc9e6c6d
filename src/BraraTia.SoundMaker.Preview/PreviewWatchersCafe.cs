/*
 * Timer-driven watchers that keep preview parameters, sequence variables and effects in step with
 * either the PC-side preview or a connected viewer. Each kind comes as a PC/viewer pair whose
 * IsSynchronized values are opposite tests of the manager's IsSynchronizedViewer, so for any value
 * of that flag exactly one watcher of each pair reports true. Viewer watchers do nothing until the
 * matching MCS packet has been received, then forward the work to MCSSound. The PC variable
 * watcher pulls global, local or track variables through the manager, while the PC parameter and
 * effect watchers do nothing on their timer. Variable watchers take their period from the
 * manager's settings; effect watchers use a fixed 100 ms.
 */
using System;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundMaker.Preview.MCS;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    ///     パラメータを監視するスレッドクラスを表します。
    /// </summary>
    public class PreviewPlayerParameterWatcherForPCCafe : PreviewPlayerParameterWatcherCafe
    {
        /// <summary>
        ///     PreviewPlayerParameterWatcherForPCCafeクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="parent">
        ///     プレビュープレイヤーマネージャを指定します。
        /// </param>
        public PreviewPlayerParameterWatcherForPCCafe(PreviewPlayerManagerCafe parent)
            : base(parent)
        {
        }

        /// <summary>
        ///     プレビュープレイヤーマネージャとリソースの同期をとるか否かを示す値を取得します。
        /// </summary>
        protected override bool IsSynchronized
        {
            // True while the manager is not synchronised with the viewer, which is the opposite of
            // the viewer watcher.
            get { return !_parent.IsSynchronizedViewer; }
        }

        /// <summary>
        /// The PC side has no parameter work to do on each tick.
        /// </summary>
        protected override void OnTimer(object state)
        {
            /// 特に行うことはないので、空実装にします。
        }
    }

    /// <summary>
    ///     パラメータを監視するスレッドクラスを表します。
    /// </summary>
    public class PreviewPlayerParameterWatcherForViewerCafe : PreviewPlayerParameterWatcherCafe
    {
        /// <summary>
        ///     PreviewPlayerParameterWatcherForViewerCafeクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="parent">
        ///     プレビュープレイヤーマネージャを指定します。
        /// </param>
        public PreviewPlayerParameterWatcherForViewerCafe(PreviewPlayerManagerCafe parent)
            : base(parent)
        {
        }

        /// <summary>
        ///     リソースの利用を終了する。
        /// </summary>
        public override void Dispose()
        {
            // Adds nothing beyond the base disposal.
            base.Dispose();
        }

        /// <summary>
        ///     プレビュープレイヤーマネージャとリソースの同期をとるか否かを示す値を取得します。
        /// </summary>
        protected override bool IsSynchronized
        {
            // True exactly when the manager is synchronised with the viewer.
            get { return _parent.IsSynchronizedViewer; }
        }

        /// <summary>
        ///     プレビュープレイヤーのパラメータが変更された際に呼ばれます。
        /// </summary>
        /// <param name="state">
        ///     状態オブジェクトにプレビュープレイヤーとパラメータの情報を持ちます。
        /// </param>
        protected override void OnTimer(object state)
        {
            // Skips the tick until the parameter packet has been received, then applies the
            // parameters through MCSSound.
            if (!MCS.Viewer.SetPreviewPlayerParameterPacket.Received)
            {
                return;
            }

            // パラメータの反映
            MCSSound.Instance.SetPreviewPlayerParameter();
        }
    }

    /// <summary>
    /// Shared base for the variable watchers; it keeps the manager and derives the timer period
    /// from its settings.
    /// </summary>
    abstract public class SeqVariableWatcherCafe : PreviewWatcherCafe
    {
        protected PreviewPlayerManagerCafe _parent;

        /// <summary>
        ///     SeqVariableWatcherCafeクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="parent">
        ///     プレビュープレイヤーマネージャを指定します。
        /// </param>
        public SeqVariableWatcherCafe(PreviewPlayerManagerCafe parent)
        {
            // The manager is required because both Period and every tick read from it.
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            _parent = parent;
        }

        protected override int Period
        {
            // The VariablesSyncType setting is cast to int, so the enum's numeric values serve
            // directly as the interval.
            get { return (int)_parent.Settings.VariablesSyncType; }
        }
    }

    public class SeqVariableWatcherForPCCafe : SeqVariableWatcherCafe
    {
        public SeqVariableWatcherForPCCafe(PreviewPlayerManagerCafe parent)
            : base(parent)
        {
        }

        protected override bool IsSynchronized
        {
            get { return !_parent.IsSynchronizedViewer; }
        }

        protected override void OnTimer(object state)
        {
            // No sync target means there is nothing to refresh on this tick.
            if (_parent.Settings.SyncTargetVariables == null)
            {
                return;
            }

            // The target ID chooses the scope: globals through the manager, locals or one track's
            // variables through the preview player at the ID's index.
            switch (_parent.Settings.SyncTargetVariables.ID.Type)
            {
                case SeqVariableType.Global:
                    _parent.UpdateGlobalVariables();
                    break;

                case SeqVariableType.Local:
                {
                    PreviewPlayerCafe prev =
                        _parent.PreviewPlayers[(int)_parent.Settings.SyncTargetVariables.ID.PreviewPlayerIndex];

                    // The player is chosen by the PreviewPlayerIndex stored in the target ID.
                    prev.UpdateLocalVariables();
                }
                    break;

                case SeqVariableType.Track:
                { 
                    PreviewPlayerCafe prev =
                        _parent.PreviewPlayers[(int)_parent.Settings.SyncTargetVariables.ID.PreviewPlayerIndex];

                    // Only the track named in the target ID is refreshed.
                    prev.UpdateTrackVariables(_parent.Settings.SyncTargetVariables.ID.TrackNo);
                }
                    break;

                default:
                    // Any other variable type is ignored.
                    break;
            }
        }
    }

    public class SeqVariableWatcherForViewerCafe : SeqVariableWatcherCafe
    {
        /// <summary>
        /// Target
        /// </summary>
        private SeqVariableContainerCollectionCafe _target = new SeqVariableContainerCollectionCafe();

        public SeqVariableWatcherForViewerCafe(PreviewPlayerManagerCafe parent)
            : base(parent)
        {
            // Registers this watcher's collection in a single shared static slot on the packet, so
            // the most recently constructed viewer watcher is the one registered.
            MCS.Viewer.GetSeqVariablesPacket.Target = _target;
        }

        public override void Dispose()
        {
            base.Dispose();

            // Clears the slot only if it still holds this watcher's collection, so disposing an
            // older watcher does not unhook a newer one.
            if (MCS.Viewer.GetSeqVariablesPacket.Target != _target)
            {
                return;
            }

            MCS.Viewer.GetSeqVariablesPacket.Target = null;
        }                

        protected override bool IsSynchronized
        {
            get { return _parent.IsSynchronizedViewer; }
        }

        protected override void OnTimer(object state)
        {
            // Waits until the variables packet has been received before changing the target.
            if (!MCS.Viewer.GetSeqVariablesPacket.Received)
            {
                return;
            }

            // Cleared before the null check, so with no sync target the registered collection
            // stays empty.
            _target.Clear();

            // _parent.Settings.SyncTargetVariablesがnullになるとエラーになるため、このふるまいが必要です。
            if (_parent.Settings.SyncTargetVariables == null)
            {
                return;
            }

            // The collection holds only the current target, which is then requested through
            // MCSSound.
            _target.Add(_parent.Settings.SyncTargetVariables);
            
            MCSSound.Instance.GetSeqVariables(_parent.Settings.SyncTargetVariables);
        }
    }

    /// <summary>
    ///     エフェクトを監視するスレッドクラスを表します。
    /// </summary>
    public abstract class EffectWatcherCafe : PreviewWatcherCafe
    {
        /// <summary>
        ///     既定の同期周期(ミリ秒単位)を表します。
        /// </summary>
        private const int DefaultSyncPeriod = 100;

        /// <summary>
        /// プレビュープレイヤーマネージャ
        /// </summary>
        protected PreviewPlayerManagerCafe _parent;

        /// <summary>
        ///     EffectWatcherクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="parent">
        ///     プレビュープレイヤーマネージャへの参照を指定します。
        /// </param>
        public EffectWatcherCafe(PreviewPlayerManagerCafe parent)
        {
            // The manager is required because both IsSynchronized overrides read from it.
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            _parent = parent;
        }

        /// <summary>
        ///     実行間隔(ミリ秒単位)を取得します。
        /// </summary>
        protected override int Period
        {
            // A fixed 100 ms interval, independent of the manager's settings.
            get { return DefaultSyncPeriod; }
        }
    }

    public class EffectWatcherForPCCafe : EffectWatcherCafe
    {
        public EffectWatcherForPCCafe(PreviewPlayerManagerCafe parent)
            : base(parent)
        {
        }

        protected override bool IsSynchronized
        {
            // Active while the manager is not synchronised with the viewer; the tick itself does
            // nothing.
            get { return !_parent.IsSynchronizedViewer; }
        }

        /// <summary>
        ///     エフェクトが変更された際に呼ばれます。
        /// </summary>
        /// <param name="state">
        ///     状態オブジェクトにエフェクトの情報を持ちます。
        /// </param>
        protected override void OnTimer(object state)
        {
            /// 特に行うことはないので、空実装にします。
        }
    }

    public class EffectWatcherForViewerCafe : EffectWatcherCafe
    {
        /// <summary>
        ///     EffectWatcherForViewerクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="parent">
        ///     プレビュープレイヤーマネージャへの参照を指定します。
        /// </param>
        public EffectWatcherForViewerCafe(PreviewPlayerManagerCafe parent)
            : base(parent)
        {
        }

        /// <summary>
        ///     リソースの利用を終了する。
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        ///     プレビュープレイヤーマネージャとリソースの同期をとるか否かを示す値を取得します。
        /// </summary>
        protected override bool IsSynchronized
        {
            // True exactly when the manager is synchronised with the viewer.
            get { return _parent.IsSynchronizedViewer; }
        }

        /// <summary>
        ///     エフェクトが変更された際に呼ばれます。
        /// </summary>
        /// <param name="state">
        ///     状態オブジェクトにエフェクトの情報を持ちます。
        /// </param>
        protected override void OnTimer(object state)
        {
            // Skips the tick until the effect parameters packet has been received, then applies
            // them through MCSSound.
            if (!MCS.Viewer.SetEffectParametersPacket.Received)
            {
                return;
            }

            // エフェクトパラメータの反映
            MCSSound.Instance.SetEffectParameters();
        }
    }

}
