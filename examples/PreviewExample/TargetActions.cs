/*
 * Console commands for the viewer link to the target. connect and disconnect drive MCSViewerLink,
 * outputmode sends the main and DRC output modes, and param edits one preview player's parameters
 * and pushes them with SetParameter. Register also subscribes to Program.Manager's
 * viewer-synchronous change event. On each change it prints the link state and CommManager's last
 * error, then queues the player-type line onto the form thread. Parse failures and unknown names
 * surface as exceptions thrown from the command delegates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BraraTia.Cafe.Preview.MCS;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Preview;
using BraraTia.SoundMaker.Preview.MCS.Tool.Sound;
using Cyletec.Alto.Foundation.Communications;
using LORVELIN.ProtocolSound;

namespace PreviewExample
{
    /// <summary>
    /// Cafe ターゲット(CafeTarget)との接続の操作です。接続中はほかの操作もターゲットへ送られます。
    /// </summary>
    public static class TargetActions
    {
        /// <summary>
        /// 操作を登録する
        /// </summary>
        public static void Register(IDictionary<string, Action<string[]>> actions)
        {
            Program.Manager.ViewerSynchronousChanged += (sender, e) =>
            {
                Console.WriteLine("viewer link: {0}{1}", CommManager.Instance.GetState(),
                    CommManager.Instance.LastError == null ? string.Empty : " (" + CommManager.Instance.LastError + ")");
                // プレイヤの切り替えはこのイベントの後なので、その後で表示する
                Program.Form.BeginInvoke(new MethodInvoker(() => Console.WriteLine("players: {0}", Program.Manager.PreviewPlayerType)));
            };

            // connect [PORT] : HostIO のポートマッピング(既定 6900)に接続し、ツール・ビューワ・ping チャンネルを開く
            actions["connect"] = a =>
            {
                if (a.Length > 0)
                {
                    // The port is a static setting on the port-mapping channel and stays set for
                    // later commands that give no port.
                    HostIOCafePortMappingChannel.PortMappingPort = int.Parse(a[0]);
                }
                // Failure details come from CommManager.LastError, which ConnectChannels resets
                // before each attempt.
                if (!MCSViewerLink.Connect())
                {
                    Console.WriteLine("connect failed: {0} (players: {1})", CommManager.Instance.LastError, Program.Manager.PreviewPlayerType);
                }
            };

            // disconnect
            actions["disconnect"] = a => MCSViewerLink.Disconnect();

            // outputmode MAIN DRC : Monaural|Stereo|Surround|Dpl2
            actions["outputmode"] = a =>
            {
                // Checked first, so without a connection the command throws "not connected" even
                // when the mode names are valid.
                if (!CommManager.Instance.IsConnected)
                {
                    throw new ApplicationException("not connected");
                }
                // Both names are matched case-insensitively against ToolSoundOutputMode; a[1] must
                // be present as well, or indexing throws.
                var main = (ToolSoundOutputMode)Enum.Parse(typeof(ToolSoundOutputMode), a[0], true);
                var drc = (ToolSoundOutputMode)Enum.Parse(typeof(ToolSoundOutputMode), a[1], true);
                SetOutputModePacket.Send(main, drc);
                Console.WriteLine("output mode: main={0} drc={1}", main, drc);
            };

            // param N volume|pitch|pan|mainsend|auxa|auxb|auxc V / param N trackvolume T V / param N trackmute T on|off
            actions["param"] = a =>
            {
                // a[0] is passed to Program.Player as given to pick the player.
                PreviewPlayerCafe player = Program.Player(a[0]);
                PreviewPlayerCafe.Parameters parameters = player.Paramters;
                switch (a[1])
                {
                    // float.Parse here uses the current culture, unlike the invariant parsing in
                    // EffectActions, so the decimal separator follows the system locale.
                    case "volume": parameters.Volume = float.Parse(a[2]); break;
                    case "pitch": parameters.Pitch = float.Parse(a[2]); break;
                    case "pan": parameters.Pan = float.Parse(a[2]); break;
                    case "mainsend": parameters.MainSend = float.Parse(a[2]); break;
                    case "auxa": parameters.EffectAuxASend = float.Parse(a[2]); break;
                    case "auxb": parameters.EffectAuxBSend = float.Parse(a[2]); break;
                    case "auxc": parameters.EffectAuxCSend = float.Parse(a[2]); break;
                    // a[2] is the track index and a[3] the value; for example "param 0 trackvolume
                    // 1 0.5" sets track 1's volume to 0.5.
                    case "trackvolume": parameters.TracksParameter[int.Parse(a[2])].Volume = float.Parse(a[3]); break;
                    // "on" mutes the track by clearing Enabled; any other word, such as "off",
                    // sets Enabled to true.
                    case "trackmute": parameters.TracksParameter[int.Parse(a[2])].Enabled = a[3] != "on"; break;
                    default: throw new ApplicationException("unknown parameter '" + a[1] + "'");
                }
                // SetParameter runs once after the single field has changed; the default branch
                // throws before reaching it.
                player.SetParameter();
                // Echoes every argument from index 2 on, so the trackvolume example above prints
                // "param 0 trackvolume: 1 0.5".
                Console.WriteLine("param {0} {1}: {2}", a[0], a[1], string.Join(" ", a, 2, a.Length - 2));
            };
        }
    }
}
