/*
 * Turns preview operations into tool packets for the viewer and reports link state changes as
 * events. Play, Pause, Stop and label updates are dropped while disconnected. Queries set the
 * Target of the matching Viewer packet so its response can update the given collection. Parameter
 * changes of watched players collect in a set under _lock until the parameterless
 * SetPreviewPlayerParameter flushes them. On a viewer connect, the Received flags of outstanding
 * requests are reset before ViewerConnectionChanged is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Preview.MCS.Tool.Sound;

namespace BraraTia.SoundMaker.Preview.MCS
{
    /// <summary>
    /// ビューワ(Cafe ターゲット)とのサウンドの通信窓口です。操作をツールパケットにして送り、
    /// リンクの接続状態の変化をイベントで知らせます(イベントは InvokeControl があれば UI スレッドで発生します)。
    /// </summary>
    public partial class MCSSound : CommSound
    {
        /// <summary>
        /// Guards both sets below, which change-event handlers and the send methods touch.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Players whose parameters changed since their last send; a set, so several changes to one
        /// player produce one packet.
        /// </summary>
        private readonly HashSet<PreviewPlayerCafe> _changedPlayers = new HashSet<PreviewPlayerCafe>();
        /// <summary>
        /// Parameter objects already subscribed, so SetSoundLabels can run repeatedly without
        /// attaching the handler twice.
        /// </summary>
        private readonly HashSet<PreviewPlayerCafe.Parameters> _watchedParameters = new HashSet<PreviewPlayerCafe.Parameters>();

        /// <summary>
        /// 窓口を作成します(ターゲットが無くても使えます)。
        /// </summary>
        public MCSSound()
        {
        }

        /// <summary>
        /// 現在の窓口(CommSound.Instance)です。
        /// </summary>
        public static new MCSSound Instance
        {
            // Null when the current CommSound is not an MCSSound.
            get { return CommSound.Instance as MCSSound; }
        }

        /// <summary>
        /// ビューワとのリンクが繋がったとき・切れたときに発生します。
        /// </summary>
        public event EventHandler<ConnectionChangedEventArgs> ViewerConnectionChanged;

        /// <summary>
        /// リンクの状態の変化を受け取り、ビューワのリンクなら ViewerConnectionChanged を発生させます。
        /// </summary>
        public override void OnConnectionChanged(ConnectionChangedEventArgs e)
        {
            // Any link other than the viewer's goes to OnOtherLinkChanged, which the SndEdit part
            // implements.
            if (e.Link != CommManager.ViewerLink)
            {
                OnOtherLinkChanged(e);
                return;
            }

            // Only Connected resets the flags; Connecting and Disconnected just raise the event.
            if (e.State == ConnectionState.Connected)
            {
                // 前の接続で応答が来なかった要求が残っていても、監視が止まらないようにする
                Viewer.GetSoundInformationPacket.Received = true;
                Viewer.SetPreviewPlayerParameterPacket.Received = true;
                Viewer.GetSeqVariablesPacket.Received = true;
                Viewer.SetEffectParametersPacket.Received = true;
            }
            // Raised after the reset, so handlers already see the request flags set.
            Raise(ViewerConnectionChanged, e);
        }

        /// <summary>
        /// ビューワ以外のリンク(realtime-edit など)の状態の変化です。別の部分ファイルで実装します。
        /// </summary>
        partial void OnOtherLinkChanged(ConnectionChangedEventArgs e);

        /// <summary>
        /// 接続状態のイベントを発生させます。UI スレッド以外からなら InvokeControl へ送ります。
        /// </summary>
        protected void Raise(EventHandler<ConnectionChangedEventArgs> handler, ConnectionChangedEventArgs e)
        {
            // With no subscribers there is nothing to call.
            if (handler == null)
            {
                return;
            }

            Control control = PreviewManagerCafe.Instance.InvokeControl;
            // BeginInvoke queues the call on the control's thread and returns at once; without a
            // control, or when already on that thread, the handler runs synchronously.
            if (control != null && control.InvokeRequired)
            {
                control.BeginInvoke(handler, this, e);
                return;
            }
            handler(this, e);
        }

        /// <summary>
        /// ビューワのプレイヤを再生させます。
        /// </summary>
        public void Play(uint previewPlayerIndex)
        {
            // Like Pause and Stop, this sends nothing while disconnected.
            PlaySoundPacket.Send(previewPlayerIndex);
        }

        /// <summary>
        /// ビューワのプレイヤを一時停止させます(一時停止中なら再開します)。
        /// </summary>
        public void Pause(uint previewPlayerIndex)
        {
            PauseSoundPacket.Send(previewPlayerIndex);
        }

        /// <summary>
        /// ビューワのプレイヤを停止させます。
        /// </summary>
        public void Stop(uint previewPlayerIndex)
        {
            StopSoundPacket.Send(previewPlayerIndex);
        }

        /// <summary>
        /// プレイヤのサウンドのラベルをビューワへ送ります。
        /// </summary>
        public void SetSoundLabel(PreviewPlayerCafe previewPlayer)
        {
            // A player with no Item sends an empty label.
            SetSoundLabelPacket.Send(previewPlayer.Index, previewPlayer.Item != null ? previewPlayer.Item.Name : string.Empty);
        }

        /// <summary>
        /// すべてのプレイヤのラベルを送り、パラメータの変更を監視し始めます。
        /// </summary>
        public void SetSoundLabels(PreviewPlayerManagerCafe manager)
        {
            foreach (PreviewPlayerCafe player in manager.PreviewPlayers)
            {
                SetSoundLabel(player);
                lock (_lock)
                {
                    // Add returns false for an object already watched, so each Parameters object
                    // gets exactly one handler; entries are never removed here.
                    if (_watchedParameters.Add(player.Paramters))
                    {
                        player.Paramters.ParameterChanged += OnParameterChanged;
                    }
                }
            }
        }

        /// <summary>
        /// プレイヤの状態をビューワに問い合わせます(応答で informations の状態が変わります)。
        /// </summary>
        public void GetSoundInformations(PreviewPlayerInformationCollectionCafe informations)
        {
            // While disconnected, Target is left untouched and nothing is sent.
            if (!CommManager.Instance.IsConnected)
            {
                return;
            }
            // Target is set before sending so the response is applied to this collection.
            Viewer.GetSoundInformationPacket.Target = informations;
            Tool.Sound.GetSoundInformationPacket.Send(informations);
        }

        /// <summary>
        /// 前回の応答から後にパラメータが変わったプレイヤのパラメータを送ります(監視から呼ばれます)。
        /// </summary>
        public void SetPreviewPlayerParameter()
        {
            PreviewPlayerCafe[] players;
            lock (_lock)
            {
                // Snapshot and clear happen under the lock and sending happens outside it; changes
                // arriving meanwhile land in the emptied set for the next call.
                players = _changedPlayers.ToArray();
                _changedPlayers.Clear();
            }
            foreach (PreviewPlayerCafe player in players)
            {
                SetPreviewPlayerParameterPacket.Send(player);
            }
        }

        /// <summary>
        /// プレイヤのパラメータを送ります。
        /// </summary>
        public void SetPreviewPlayerParameter(PreviewPlayerCafe previewPlayer)
        {
            lock (_lock)
            {
                // Drops any pending entry, since this send covers it, so the batch method does not
                // resend the player.
                _changedPlayers.Remove(previewPlayer);
            }
            SetPreviewPlayerParameterPacket.Send(previewPlayer);
        }

        /// <summary>
        /// 変数コンテナ 1 つの値をビューワに問い合わせます。
        /// </summary>
        public void GetSeqVariables(SeqVariableContainerCafe variables)
        {
            GetSeqVariables(Collect(variables));
        }

        /// <summary>
        /// 変数コンテナの値をビューワに問い合わせます(応答で各コンテナの値が変わります)。
        /// 前の問い合わせの応答がまだなら何もしません。
        /// </summary>
        public void GetSeqVariables(SeqVariableContainerCollectionCafe containers)
        {
            // Received is false while an earlier query awaits its answer; an empty collection
            // sends nothing and leaves the flag as it is.
            if (!CommManager.Instance.IsConnected || containers.Count == 0 || !Viewer.GetSeqVariablesPacket.Received)
            {
                return;
            }
            // Received stays false until something sets it back, such as a reconnect in
            // OnConnectionChanged, and further calls return early meanwhile.
            Viewer.GetSeqVariablesPacket.Received = false;
            Viewer.GetSeqVariablesPacket.Target = containers;
            GetSeqVariablesPacket.Send(containers);
        }

        /// <summary>
        /// 変数コンテナ 1 つの値をビューワに設定します。
        /// </summary>
        public void SetSeqVariables(SeqVariableContainerCafe variables)
        {
            SetSeqVariables(Collect(variables));
        }

        /// <summary>
        /// 変数コンテナの値をビューワに設定します。
        /// </summary>
        public void SetSeqVariables(SeqVariableContainerCollectionCafe containers)
        {
            // An empty collection sends nothing.
            if (containers.Count == 0)
            {
                return;
            }
            SetSeqVariablesPacket.Send(containers);
        }

        /// <summary>
        /// Wraps one container in a new one-element collection so the single and collection
        /// overloads share one path.
        /// </summary>
        private static SeqVariableContainerCollectionCafe Collect(SeqVariableContainerCafe variables)
        {
            var containers = new SeqVariableContainerCollectionCafe();
            containers.Add(variables);
            return containers;
        }

        private void OnParameterChanged(object sender, EventArgs e)
        {
            lock (_lock)
            {
                // The sender is always a PreviewPlayerCafe.Parameters, since SetSoundLabels
                // subscribes only those; Parent is the player whose parameters changed.
                _changedPlayers.Add(((PreviewPlayerCafe.Parameters)sender).Parent);
            }
        }
    }
}
