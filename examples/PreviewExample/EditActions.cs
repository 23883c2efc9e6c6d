/*
 * Registers the console commands for the real-time edit (SndEdit) link. link and unlink drive
 * MCSSndEditLink, and handles prints the handle list that UpdateSoundHandleInfoPacketCafe keeps
 * from the target. Register must run after Program.Form exists, because both the service and the
 * event handler use it. It also hooks the link's connection-changed event, so each state change is
 * printed together with CommManager's last error.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BraraTia.Cafe.Preview.MCS;
using BraraTia.Cafe.Preview.MCS.Ctrl;
using BraraTia.SoundFoundation.Windows.Forms;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Preview.MCS;
using BraraTia.SoundMaker.Preview.Service;
using Cyletec.Alto.Foundation.Communications;

namespace PreviewExample
{
    /// <summary>
    /// リアルタイム編集(SndEdit)のリンクの操作です。エディタと同じく起動時に SndEditServiceCafe を作ります。
    /// リンク中にサウンドのパラメータを変えると(volume NAME V)、ターゲットの次の問い合わせの応答に出ます。
    /// </summary>
    public static class EditActions
    {
        /// <summary>
        /// Holds the service created in Register; nothing else in this file reads it.
        /// </summary>
        private static SndEditServiceCafe _service;

        /// <summary>
        /// 操作を登録する
        /// </summary>
        public static void Register(IDictionary<string, Action<string[]>> actions)
        {
            // The invoker wraps Program.Form, so Register must not run before the form is created.
            _service = new SndEditServiceCafe(new FormsBasedInvoker(Program.Form));

            // Subscribed once per Register call; the handler prints the new state, and
            // CommManager's last error in parentheses when one is set.
            MCSSound.Instance.SndEditConnectionChanged += (sender, e) =>
            {
                Console.WriteLine("sndedit link: {0}{1}", e.State,
                    CommManager.Instance.LastError == null ? string.Empty : " (" + CommManager.Instance.LastError + ")");
                // プレイヤの切り替えはマネージャのハンドラで済んでいるが、表示は後の方が読みやすい
                Program.Form.BeginInvoke(new MethodInvoker(() => Console.WriteLine("players: {0}", Program.Manager.PreviewPlayerType)));
            };

            // link [PORT] : HostIO のポートマッピング(既定 6900)に接続し、sync・ctrl・func チャンネルを開く
            actions["link"] = a =>
            {
                if (a.Length > 0)
                {
                    // PortMappingPort is a static setting, so a port given here stays set for
                    // later commands that pass no port; int.Parse throws on a non-numeric
                    // argument.
                    HostIOCafePortMappingChannel.PortMappingPort = int.Parse(a[0]);
                }
                // Connect returns true at once when the link is already up, so repeating link
                // opens nothing new.
                if (!MCSSndEditLink.Connect())
                {
                    Console.WriteLine("link failed: {0} (players: {1})", CommManager.Instance.LastError, Program.Manager.PreviewPlayerType);
                }
            };

            // unlink
            actions["unlink"] = a => MCSSndEditLink.Disconnect();

            // handles : ターゲットから届いたサウンドハンドル情報
            actions["handles"] = a =>
            {
                // Read the property once: the packet replaces the whole array on each update, so
                // this local copy stays one consistent snapshot while it is printed.
                UpdateSoundHandleInfoPacketCafe.SoundHandleInfo[] infos = UpdateSoundHandleInfoPacketCafe.SoundHandleInfos;
                Console.WriteLine("handles: {0}", infos.Length);
                for (int i = 0; i < infos.Length; i++)
                {
                    // An empty label means the handle holds no sound, and it is shown as a dash.
                    Console.WriteLine("handle {0}: {1} {2}", i, infos[i].Label.Length == 0 ? "-" : infos[i].Label, infos[i].State);
                }
            };
        }
    }
}
