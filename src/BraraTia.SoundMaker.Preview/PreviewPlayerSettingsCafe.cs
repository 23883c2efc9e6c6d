/*
 * Holds the live preview settings: whether sequence variables are written automatically, how they
 * sync with the viewer, and which container they follow. It also owns the four watchers for player
 * state, player parameters, sequence variables and effects. SwitchPlayer replaces all four with
 * the PC or viewer variants, disposing the old ones first; Dispose only releases the watchers.
 * Changing the auto-write or sync-type setting sets the dirty flag and raises that setting's
 * event, and the manager exposes the flag as its own IsDirty.
 */
using System;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビューのパラメータを格納するクラス
    /// </summary>
    public class PreviewPlayerSettingsCafe : IDisposable
    {
        /// <summary>
        /// 元となる変数が変更された場合に呼び出されるイベント
        /// </summary>
        public event EventHandler AutoWriteVariablesChanged;

        /// <summary>
        /// シーケンス変数のビューワとの同期方法が変更された際に呼び出されるイベント
        /// </summary>
        public event EventHandler VariablesSyncTypeChanged;

        private PreviewPlayerManagerCafe _manager;
        /// <summary>
        /// Set by the AutoWriteVariables and VariablesSyncType setters when the value really
        /// changes; cleared from outside through IsDirty.
        /// </summary>
        private bool _dirty;

        // 同期の設定
        private bool _autoWriteSeqVariables = true;
        private SeqVariableSyncType _seqVariablesSyncType = SeqVariableSyncType.Auto500ms;
        /// <summary>
        /// Null until SyncTargetVariables is set.
        /// </summary>
        private SeqVariableContainerCafe _seqSyncTargetVariables;

        // 監視中のオブジェクト
        private PlayerStateWatcherCafe _previewPlayerWatcher;
        /// <summary>
        /// The four watchers are null until the first SwitchPlayer and after Dispose; they are
        /// created together in SwitchPlayer and released together in DisposeWatchers.
        /// </summary>
        private PreviewPlayerParameterWatcherCafe _previewPlayerParameterWatcher;
        private SeqVariableWatcherCafe _seqVariableWatcher;
        private EffectWatcherCafe _effectWatcher;

        /// <summary>
        /// プレビューの設定を初期化する
        /// </summary>
        /// <param name="manager">プレイヤマネージャ</param>
        public PreviewPlayerSettingsCafe(PreviewPlayerManagerCafe manager)
        {
            if (manager == null)
                throw new ArgumentNullException("manager");

            _manager = manager;
        }

        /// <summary>
        /// ライブプレビューの設定状態が更新されているかどうかを取得または設定する
        /// </summary>
        public bool IsDirty
        {
            get { return _dirty; }
            set { _dirty = value; }
        }

        /// <summary>
        /// シーケンス変数を書き込む対象となる元となる変数があり、元となる変数が変更された場合に自動で更新するかを取得または設定する
        /// </summary>
        public bool AutoWriteVariables
        {
            get { return _autoWriteSeqVariables; }
            set
            {
                // Assigning the current value changes nothing: no dirty flag and no event.
                if (value == _autoWriteSeqVariables) return;
                _autoWriteSeqVariables = value;
                _dirty = true;
                if (AutoWriteVariablesChanged != null) 
                {
                    AutoWriteVariablesChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// シーケンス変数のビューワとの同期方法を取得または設定する
        /// </summary>
        public SeqVariableSyncType VariablesSyncType
        {
            get { return _seqVariablesSyncType; }
            set
            {
                if (value == _seqVariablesSyncType)
                {
                    return;
                }

                _seqVariablesSyncType = value;
                _dirty = true;

                if (VariablesSyncTypeChanged != null)
                {
                    VariablesSyncTypeChanged(this, new EventArgs());
                }

                // The watcher is reset after listeners are told, and it must already exist, so
                // this setter needs SwitchPlayer to have run.
                _seqVariableWatcher.Reset();
            }
        }

        /// <summary>
        /// シーケンス変数の値を参照する元となる変数を取得または設定する
        /// </summary>
        public SeqVariableContainerCafe SyncTargetVariables
        {
            get { return _seqSyncTargetVariables; }
            set
            {
                if (value == _seqSyncTargetVariables) return;
                // Unlike the other two setters, this one neither marks the settings dirty nor
                // raises an event; it only resets the sequence-variable watcher, which must exist.
                _seqSyncTargetVariables = value;
                _seqVariableWatcher.Reset();
            }
        }

        /// <summary>
        /// プレイヤの状態を監視するオブジェクトを取得する
        /// </summary>
        public PlayerStateWatcherCafe PlayerStateWatcher
        {
            get { return _previewPlayerWatcher; }
        }

        /// <summary>
        /// プレイヤのパラメータを監視するオブジェクトを取得する
        /// </summary>
        public PreviewPlayerParameterWatcherCafe PreviewPlayerParameterWatcher
        {
            get { return _previewPlayerParameterWatcher; }
        }

        /// <summary>
        /// シーケンス変数を監視するオブジェクトを取得する
        /// </summary>
        public SeqVariableWatcherCafe SeqVariableWatcher
        {
            get { return _seqVariableWatcher; }
        }

        /// <summary>
        /// エフェクトの値を監視するオブジェクトを取得する
        /// </summary>
        public EffectWatcherCafe EffectWatcher
        {
            get { return _effectWatcher; }
        }

        /// <summary>
        /// PreviewPlayerを切り替える
        /// </summary>
        /// <param name="type">新しく選択されたPreviewPlayerType</param>
        public void SwitchPlayer(PreviewPlayerType type)
        {
            // Old watchers are released before new ones are built, so a viewer state watcher
            // clears the shared packet target before any new one registers its own.
            DisposeWatchers();

            switch (type)
            {
                case PreviewPlayerType.PCPlayer:
                    _previewPlayerWatcher = new PlayerStateWatcherForPCCafe(_manager);
                    _previewPlayerParameterWatcher = new PreviewPlayerParameterWatcherForPCCafe(_manager);
                    _seqVariableWatcher = new SeqVariableWatcherForPCCafe(_manager);
                    _effectWatcher = new EffectWatcherForPCCafe(_manager);
                    break;

                case PreviewPlayerType.ViewerPlayer:
                    _previewPlayerWatcher = new PlayerStateWatcherForViewerCafe(_manager);
                    _previewPlayerParameterWatcher = new PreviewPlayerParameterWatcherForViewerCafe(_manager);
                    _seqVariableWatcher = new SeqVariableWatcherForViewerCafe(_manager);
                    _effectWatcher = new EffectWatcherForViewerCafe(_manager);
                    break;

                default:
                    // Reached after DisposeWatchers has run, so an unknown type leaves all four
                    // watchers null.
                    throw new ArgumentException("invalid preview player type");
            }
        }

        /// <summary>
        /// 使用しているリソースを解放する
        /// </summary>
        public void Dispose()
        {
            // Calling it again does nothing more, because DisposeWatchers nulls each field it
            // releases.
            DisposeWatchers();
        }

        /// <summary>
        /// ウォッチの終了処理を行う
        /// </summary>
        private void DisposeWatchers()
        {
            // Each watcher is nulled after disposal, so later calls skip it.
            if (_previewPlayerWatcher != null)
            {
                _previewPlayerWatcher.Dispose();
                _previewPlayerWatcher = null;
            }

            if (_previewPlayerParameterWatcher != null)
            {
                _previewPlayerParameterWatcher.Dispose();
                _previewPlayerParameterWatcher = null;
            }

            if (_seqVariableWatcher != null)
            {
                _seqVariableWatcher.Dispose();
                _seqVariableWatcher = null;
            }

            if (_effectWatcher != null)
            {
                _effectWatcher.Dispose();
                _effectWatcher = null;
            }
        }
    }
}
