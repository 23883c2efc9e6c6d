/*
 * Creates and owns a fixed set of preview players (at most 32, 4 by default) and tracks the
 * selected one. It switches all players and the settings' watchers between PC and viewer playback
 * as connections change. Initialize builds the players, hooks their events, runs UpdatePlayer,
 * selects player 0, then creates MCSSound and subscribes to its connection events; Uninitialize
 * undoes this. Connection events update the sync flags and call UpdatePlayer, which stops every
 * player, switches the type if needed, pushes labels and parameters under viewer sync, and resets
 * the watchers. Volume edits on the sounds being played are forwarded to PreviewPlayerOperator.
 */
using System;
using BraraTia.SoundMaker.Preview.MCS;
using BraraTia.SoundMaker.Preview.MCS.Viewer;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundMaker.Windows.Forms;
using BraraTia.SoundFoundation.Projects;
using System.Collections.Specialized;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビュープレイヤマネージャ
    /// </summary>
    public class PreviewPlayerManagerCafe
    {
        // ****************************************
        // * Constant variable
        // ****************************************
        /// <summary>
        /// 最大プレイヤ数
        /// </summary>
        public const uint MaxPlayerCount = 32;
        /// <summary>
        /// デフォルトのプレイヤ数
        /// </summary>
        public const uint DefaultPlayerCount = 4;
        /// <summary>
        /// シーケンスサウンドにて使えるシーケンス変数の数
        /// </summary>
        public const uint SeqVariableCount = 16;
        /// <summary>
        /// シーケンスサウンドにて使用可能なトラック数
        /// </summary>
        public const uint TrackCount = 16;

        // ****************************************
        // * Member
        // ****************************************
        private PreviewPlayerCollectionCafe _previewPlayers = new PreviewPlayerCollectionCafe();
        /// <summary>
        /// Copied from CommManager's state on every viewer connection change and read through
        /// IsSynchronizedViewer.
        /// </summary>
        private bool _synchronizedViewer;
        /// <summary>
        /// Set by sound editor connection changes. Like the viewer flag, it forces the viewer
        /// player type, but it does not turn on the sends that test IsSynchronizedViewer.
        /// </summary>
        private bool _synchronizedSndCtrl;
        private GlobalVariableContainerSetCafe _globalVariableSet = new GlobalVariableContainerSetCafe();
        /// <summary>
        /// Null until Initialize selects player 0; the setter accepts only members of
        /// _previewPlayers.
        /// </summary>
        private PreviewPlayerCafe _selectedPreviewPlayer;
        /// <summary>
        /// Null before Initialize and after Uninitialize; IsDirty, Settings users and UpdatePlayer
        /// all dereference it.
        /// </summary>
        private PreviewPlayerSettingsCafe _settings;

        /// <summary>
        /// ビューワとの同期状態が変わった際に呼び出されるイベント
        /// </summary>
        public event EventHandler ViewerSynchronousChanged;

        /// <summary>
        /// プレビュープレイヤの選択・非選択が変わったときに呼び出されるイベント
        /// </summary>
        public event EventHandler PreviewPlayerSelectChanged;

        /// <summary>
        /// 選択されたプレビュープレイヤの状態が変化したときに呼び出されるイベント
        /// </summary>
        public event PreviewPlayerEventHandler SelectedPreviewPlayerStateChanged;

        // ****************************************
        // * Property
        // ****************************************
        /// <summary>
        /// ライブプレビューの設定状態が更新されているかどうか
        /// </summary>
        public bool IsDirty
        {
            // Passes through to the settings object, so it requires Initialize to have run.
            get { return _settings.IsDirty; }
            set { _settings.IsDirty = value; }
        }

        /// <summary>
        /// ライブプレビューの設定状態を格納しているクラス
        /// </summary>
        public PreviewPlayerSettingsCafe Settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// プレイヤのコレクションを取得する
        /// </summary>
        public PreviewPlayerCollectionCafe PreviewPlayers
        {
            get { return _previewPlayers; }
        }

        /// <summary>
        /// プレビュープレイヤ
        /// </summary>
        public PreviewPlayerCafe SelectedPreviewPlayer
        {
            get { return _selectedPreviewPlayer; }
            set
            {
                // Only a real change to a player in the collection raises
                // PreviewPlayerSelectChanged; null and players outside the collection are ignored,
                // so the selection cannot be cleared here.
                if (value == _selectedPreviewPlayer) 
                    return;

                if (_previewPlayers.Contains(value) == false)
                    return;

                _selectedPreviewPlayer = value;
                OnPreviewPlayerSelectChangedEvent(new EventArgs());
            }
        }

        /// <summary>
        /// プレイヤの種類を取得する
        /// </summary>
        public PreviewPlayerType PreviewPlayerType
        {
            // Taken from the first player, because SwitchPlayer switches every player together;
            // with no players this throws.
            get { return _previewPlayers[0].Type; }
        }

        /// <summary>
        /// プレイヤのインデックスを取得する
        /// </summary>
        public uint SelectedPreviewPlayerIndex
        {
            get
            {
                // uint.MaxValue is the marker for no selection.
                if (_selectedPreviewPlayer == null)
                    return uint.MaxValue;
                else
                    return _selectedPreviewPlayer.Index;
            }
            set
            {
                if (value == uint.MaxValue)
                    throw new ArgumentOutOfRangeException();

                // Players are created with Index equal to their position, so the value is also a
                // list position: with 4 players, 3 selects the last one and 4 throws.
                if (_previewPlayers.Count <= value)
                    throw new ArgumentOutOfRangeException();

                SelectedPreviewPlayer = _previewPlayers[(int)value];
            }
        }

        /// <summary>
        /// グローバル変数コンテナセット
        /// </summary>
        public GlobalVariableContainerSetCafe GlobalVariables
        {
            get { return _globalVariableSet; }
        }

        /// <summary>
        /// 同期中かどうかを取得する
        /// </summary>
        public bool IsSynchronizedViewer
        {
            get { return _synchronizedViewer; }
        }

        /// <summary>
        /// 全ての変数を取得する
        /// </summary>
        private SeqVariableContainerCollectionCafe AllSeqVariables
        {
            get
            {
                // Builds a new list on each read: the global edit container, then for each player
                // its local edit container and each track set's edit container. With 4 players
                // holding T track sets each, that is 1 + 4 × (1 + T) entries.
                SeqVariableContainerCollectionCafe variables = new SeqVariableContainerCollectionCafe();

                // global variables
                variables.Add(_globalVariableSet.Edit);

                foreach (PreviewPlayerCafe player in _previewPlayers)
                {
                    // player variables
                    variables.Add(player.LocalVariables.Edit);

                    // track variables
                    foreach (TrackVariableContainerSetCafe tracks in player.TrackVariables.Items)
                    {
                        variables.Add(tracks.Edit);
                    }
                }

                return variables;
            }
        }

        /// <summary>
        /// 初期化処理を行う
        /// </summary>
        public void Initialize()
        {
            Initialize(DefaultPlayerCount);
        }

        /// <summary>
        /// 初期化処理を行う
        /// </summary>
        public void Initialize(uint playerCount)
        {
            // The same count returns without rebuilding, so a second Initialize with that count
            // keeps the existing players, selection and subscriptions.
            if (_previewPlayers.Count == playerCount)
                return;

            // 0 passes this check but leaves no player to select.
            if (MaxPlayerCount < playerCount)
                throw new ArgumentOutOfRangeException();

            // 初期化済みなら、今のプレイヤと設定を終了処理してから作り直す
            if (_settings != null)
            {
                // Disposes the old players and settings and drops the MCSSound subscriptions
                // before rebuilding.
                Uninitialize();
            }
            // Created before the players because UpdatePlayer below switches the settings and
            // resets their watchers.
            _settings = new PreviewPlayerSettingsCafe(this);
            _previewPlayers.Clear();

            // プレイヤの作成
            for (int i = 0; i < playerCount; ++i)
            {
                // The loop index becomes the player's Index, which SelectedPreviewPlayerIndex
                // relies on.
                PreviewPlayerCafe previewPlayer = new PreviewPlayerCafe(this, (uint)i);

                // イベントの登録
                previewPlayer.SoundChanging += new PreviewPlayerEventHandler(OnPreviewPlayerSoundChanging);
                // SoundChanging and SoundChanged together move the Volume subscriptions from a
                // player's old sound to its new one.
                previewPlayer.SoundChanged += new PreviewPlayerEventHandler(OnPreviewPlayerSoundChanged);
                previewPlayer.PlayerStateChanged += new PreviewPlayerEventHandler(OnPreviewPlayerStateChanged);

                _previewPlayers.Add(previewPlayer);
            }
            // Runs before MCSSound is created and subscribed, so the player type it chooses comes
            // from the sync flags as they are now.
            UpdatePlayer();

            // 0番目のプレイヤを選択する
            if (playerCount > 0)
                SelectedPreviewPlayer = _previewPlayers[0];

            // The connection events subscribed next are what later drive
            // OnViewerSynchronousChanged and UpdatePlayer.
            CommSound.Instance = new MCSSound();
            // ビューワとの同期有無が変わるイベントを登録
            MCSSound.Instance.ViewerConnectionChanged += OnViewerConnectionChanged;
            MCSSound.Instance.SndEditConnectionChanged += OnSreConnectionChanged;
        }

        /// <summary>
        /// 終了処理を行う
        /// </summary>
        public void Uninitialize()
        {
            foreach (PreviewPlayerCafe player in _previewPlayers)
            {
                player.Dispose();
            }
            _previewPlayers.Clear();

            if (_settings != null)
            {
                // Disposing the settings releases all four watchers.
                _settings.Dispose();
                _settings = null;
            }


            // イベントの解除
            MCSSound.Instance.ViewerConnectionChanged -= OnViewerConnectionChanged;
            MCSSound.Instance.SndEditConnectionChanged -= OnSreConnectionChanged;
        }

        /// <summary>
        /// 全プレイヤをリセットする
        /// </summary>
        public void ResetAll()
        {
            foreach (PreviewPlayerCafe player in _previewPlayers)
            {
                player.Reset();
            }
        }

        /// <summary>
        /// 全プレイヤを停止する
        /// </summary>
        public void StopAll()
        {
            foreach (PreviewPlayerCafe player in _previewPlayers)
            {
                player.Stop();
            }
        }

        /// <summary>
        /// 全プレイヤが持っている再生されている対象となるサウンドにパラメータを設定する
        /// </summary>
        public void SetAllSoundLabels()
        {
            // These sends need a viewer connection; without one the call returns.
            if (IsSynchronizedViewer == false)
                return;

            MCSSound.Instance.SetSoundLabels(this);
        }

        /// <summary>
        /// 全プレイヤのボリューム値及び定義済み変数の値を設定する
        /// </summary>
        public void SetAllPreviewPlayerParameters()
        {
            // Same viewer gate as SetAllSoundLabels.
            if (IsSynchronizedViewer == false)
                return;

            foreach (PreviewPlayerCafe player in _previewPlayers)
            {
                player.SetParameter();
            }
        }

        /// <summary>
        /// 全プレイヤが持っている再生されているサウンドに変数を設定する
        /// </summary>
        public void SetAllVariables()
        {
            if (IsSynchronizedViewer == false)
                return;

            MCSSound.Instance.SetSeqVariables(_globalVariableSet.Edit); // グローバルのみシーケンスサウンド１体で構成されるためここで送信

            foreach (PreviewPlayerCafe player in _previewPlayers)
            {
                player.SetAllVariables();
            }
        }

        /// <summary>
        /// グローバル変数を更新する
        /// </summary>
        public void UpdateGlobalVariables()
        {
            // 変数が変更されたときのイベントを送らないようにする。
            _globalVariableSet.Current.LockVariableChangedEvent();

            // Values go into the Current container, not Edit, and are read by variable number
            // through PreviewSequenceSoundCafe.
            foreach (SeqVariableCafe variable in _globalVariableSet.Current.Variables)
            {
                variable.Value = PreviewSequenceSoundCafe.GetGlobalVariable((int)variable.No);
            }

            _globalVariableSet.Current.UnlockVariableChangedEvent();
        }

        /// <summary>
        /// グローバル変数を設定する
        /// </summary>
        public void SetGlobalVariables()
        {
            // Under viewer sync the edit values are sent through MCSSound; otherwise they are
            // written locally.
            if (IsSynchronizedViewer)
            {
                MCSSound.Instance.SetSeqVariables(_globalVariableSet.Edit);
            }
            else
            {
                SetGlobalVariablesForPC(_globalVariableSet.Edit);
            }
        }

        /// <summary>
        /// プレビュープレイヤ選択変更時に呼び出される
        /// </summary>
        /// <param name="e">プレビューの選択状況が変更されたときに Raise(発生させる)イベントのデータを格納するクラス</param>
        protected virtual void OnPreviewPlayerSelectChangedEvent(EventArgs e)
        {
            if (PreviewPlayerSelectChanged != null)
            {
                PreviewPlayerSelectChanged(this, e);
            }
        }

        /// <summary>
        /// ビューワとの同期処理が完了した場合に呼び出される
        /// </summary>
        /// <param name="e">ビューワとの同期状態が変更されたときに Raise(発生させる)イベントのデータを格納するクラス</param>
        protected virtual void OnViewerSynchronousChanged(EventArgs e)
        {
            // Read from CommManager rather than the event argument, so both Connected and
            // Disconnected notifications end on the real state.
            _synchronizedViewer = (ConnectionState.Connected == CommManager.Instance.GetState());

            if (ViewerSynchronousChanged != null)
            {
                // Listeners already see the new IsSynchronizedViewer, but the players have not
                // switched type yet.
                ViewerSynchronousChanged(this, e);
            }

            UpdatePlayer();
        }

        /// <summary>
        /// グローバル変数を設定する
        /// </summary>
        /// <param name="variables">シーケンス変数セット</param>
        private void SetGlobalVariablesForPC(SeqVariableContainerCafe variables)
        {
            // Null is rejected with ArgumentException.
            if (variables == null)
                throw new ArgumentException("invalid sequence variable type");

            foreach (SeqVariableCafe variable in variables.Variables)
            {
                // Only checked variables holding a real value are written, and the value is
                // narrowed to short for PreviewSequenceSoundCafe.
                if (true == variable.Checked &&
                    SeqVariableCafe.InvalidValue != variable.Value)
                {
                    PreviewSequenceSoundCafe.SetGlobalVariable((int)variable.No, (short)variable.Value);
                }
            }
        }

        /// <summary>
        /// プレイヤを切り替える
        /// </summary>
        private void UpdatePlayer()
        {
            // Example: viewer disconnected but sound editor connected gives ViewerPlayer, yet the
            // label and parameter sends below are skipped because they test the viewer flag alone.
            PreviewPlayerType newPlayerType = PreviewPlayerType.PCPlayer;

            // ビューワと同期を取っていたら強制的にViewerPlayerを使う
            if (IsSynchronizedViewer || _synchronizedSndCtrl)
            {
                newPlayerType = PreviewPlayerType.ViewerPlayer;
            }

            // 全音を停止する
            StopAll();

            // Every player has been stopped, even when the type does not change.
            SwitchPlayer(newPlayerType);

            if (IsSynchronizedViewer)
            {
                // 全パラメータの強制更新
                SetAllSoundLabels();
                SetAllPreviewPlayerParameters();
            }

            // Reset whether or not the type changed; after a switch these are the newly created
            // watchers.
            Settings.SeqVariableWatcher.Reset();
            Settings.PlayerStateWatcher.Reset();
            Settings.PreviewPlayerParameterWatcher.Reset();
            Settings.EffectWatcher.Reset();
        }

        /// <summary>
        /// プレイヤを切り替える
        /// </summary>
        /// <param name="newPlayerType">新規サウンドプレイヤタイプ</param>
        private void SwitchPlayer(PreviewPlayerType newPlayerType)
        {
            // Nothing happens when the first player already has the requested type, which keeps
            // the current watchers.
            if (newPlayerType == this.PreviewPlayerType)
                return;

            // The settings switch first, which replaces all four watchers.
            _settings.SwitchPlayer(newPlayerType);

            foreach (PreviewPlayerCafe player in _previewPlayers)
            {
                player.SwitchPlayer(newPlayerType);
            }
        }

        /// <summary>
        /// ビューワの接続状態が変更した時の処理
        /// </summary>
        /// <param name="sender">イベント通知元</param>
        /// <param name="e">ビューワ接続状態</param>
        private void OnViewerConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            switch (e.State)
            {
                // Connected and Disconnected both re-read the real state; Connecting changes
                // nothing.
                case ConnectionState.Connected:
                    OnViewerSynchronousChanged(new EventArgs());
                    break;
                case ConnectionState.Disconnected:
                    OnViewerSynchronousChanged(new EventArgs());
                    break;
                case ConnectionState.Connecting:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// サウンドエディタの接続状態が変更した時の処理
        /// </summary>
        /// <param name="sender">イベント通知元</param>
        /// <param name="e">サウンドエディタ接続状態</param>
        private void OnSreConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            switch (e.State)
            {
                case ConnectionState.Connected:
                    // The flag is set before UpdatePlayer, which reads it to choose the player
                    // type.
                    _synchronizedSndCtrl = true;
                    UpdatePlayer();
                    break;
                case ConnectionState.Disconnected:
                    _synchronizedSndCtrl = false;
                    UpdatePlayer();
                    break;
                case ConnectionState.Connecting:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 指定パラメータディクショナリからサウンドを取得する
        /// </summary>
        /// <param name="parameterDictionary">サウンドパラメータディクショナリ</param>
        /// <returns>サウンド</returns>
        private Sound GetSound(IParameterDictionary parameterDictionary)
        {
            // Returns the sound whose own parameters, or for a stream sound one of its tracks'
            // parameters, are this very dictionary object, so a track edit maps to its parent
            // sound. The first match in player order wins, and null means no player holds it.
            foreach (PreviewPlayerCafe player in PreviewPlayers)
            {
                if (player.Item == null)
                    continue;

                if (player.Item.Parameters == parameterDictionary)
                {
                    return player.Item;
                }
                else if (player.Item is StreamSound)
                {
                    foreach (StreamSoundTrack track in player.Item.Children)
                    {
                        if (track.Parameters == parameterDictionary)
                        {
                            return player.Item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// サウンドのパラメータ変更時のイベントを登録する
        /// </summary>
        /// <param name="component">サウンドのコンポーネント</param>
        private void AddParameterChangedEvent(Component component)
        {
            component.Parameters.ParameterValueChanged += OnSoundParameterChanged;

            // For a stream sound, the track list is watched too, so OnCollectionChanged subscribes
            // tracks added later.
            if (component is StreamSound)
            {
                component.Children.CollectionChanged += OnCollectionChanged;

                foreach (StreamSoundTrack child in component.Children)
                {
                    child.Parameters.ParameterValueChanged += OnSoundParameterChanged;
                }
            }
        }

        /// <summary>
        /// サウンドのパラメータ変更時のイベントを解除する
        /// </summary>
        /// <param name="component">サウンドのコンポーネント</param>
        private void RemoveParameterChangedEvent(Component component)
        {
            // Must mirror AddParameterChangedEvent, or handlers stay attached to sounds that are
            // no longer played.
            component.Parameters.ParameterValueChanged -= OnSoundParameterChanged;

            if (component is StreamSound)
            {
                component.Children.CollectionChanged -= OnCollectionChanged;

                foreach (StreamSoundTrack child in component.Children)
                {
                    child.Parameters.ParameterValueChanged -= OnSoundParameterChanged;
                }
            }
        }

        /// <summary>
        /// コレクション変更時のイベント
        /// </summary>
        /// <param name="sender">イベント送信元インスタンス。StreamSoundの子コレクション</param>
        /// <param name="e">コレクション変更時のイベントパラメータ</param>
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; other actions leave the subscriptions as they are.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:     // 追加

                    // 追加された項目にイベントハンドラを登録
                    foreach (Component item in e.NewItems)
                    {
                        item.Parameters.ParameterValueChanged += OnSoundParameterChanged;
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:  // 削除

                    // 削除された項目からイベントハンドラを削除
                    foreach (Component item in e.OldItems)
                    {
                        item.Parameters.ParameterValueChanged -= OnSoundParameterChanged;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// サウンドのパラメータが変更されたときのイベント
        /// </summary>
        /// <param name="sender">イベント送信元インスタンス。StreamSoundのParametersオブジェクト</param>
        /// <param name="e">パラメータ変更時のイベントパラメータ</param>
        private void OnSoundParameterChanged(object sender, ParameterEventArgs e)
        {
            // Only Volume is forwarded. sender is the changed dictionary, which GetSound maps back
            // to its sound; that sound is null when no player holds it.
            if (e.Key == "Volume")
            {
                Sound sound = GetSound(sender as IParameterDictionary);

                PreviewPlayerOperator.SetParameter(e.Key, sound);
            }
        }

        /// <summary>
        /// プレビュープレイヤサウンド変更時のイベント
        /// </summary>
        /// <param name="sender">プレビュープレイヤ</param>
        /// <param name="e">プレビュープレイヤイベントパラメータ</param>
        private void OnPreviewPlayerSoundChanging(PreviewPlayerCafe sender, EventArgs e)
        {
            // Runs before the player's item changes, so Item is still the old sound here.
            if (sender.Item != null)
            {
                RemoveParameterChangedEvent(sender.Item);
            }
        }

        /// <summary>
        /// プレビュープレイヤサウンド変更時のイベント
        /// </summary>
        /// <param name="sender">プレビュープレイヤ</param>
        /// <param name="e">プレビュープレイヤイベントパラメータ</param>
        private void OnPreviewPlayerSoundChanged(PreviewPlayerCafe sender, EventArgs e)
        {
            if (sender.Item != null)
            {
                AddParameterChangedEvent(sender.Item);
            }

            // The parameter subscription above is made even without viewer sync; only the label
            // send needs it.
            if (IsSynchronizedViewer == false)
                return;

            MCSSound.Instance.SetSoundLabel(sender);
        }

        /// <summary>
        /// プレビュープレイヤのプレイヤ状態変更時のイベント
        /// </summary>
        /// <param name="sender">プレビュープレイヤ</param>
        /// <param name="e">プレビュープレイヤイベントパラメータ</param>
        private void OnPreviewPlayerStateChanged(PreviewPlayerCafe sender, EventArgs e)
        {
            // State changes of players other than the selected one are not forwarded.
            if (_selectedPreviewPlayer == sender && SelectedPreviewPlayerStateChanged != null)
            {
                SelectedPreviewPlayerStateChanged(sender, e);
            }
        }
    }
}
