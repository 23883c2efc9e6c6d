/*
 * Hosts preview playback of the sound project named on the command line, driven by one text
 * command per line on stdin. Main opens the project, starts the audio layers and the preview
 * player and bank managers, fills one dictionary with named actions, and then runs a message loop
 * on the main thread. A background thread reads stdin and hands each action to that thread with
 * Form.Invoke, so actions run one at a time and in input order. End of input or "quit" posts
 * ExitThread, Application.Run returns, and Main shuts the audio layers down in the reverse order
 * of setup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundMaker.Framework;
using BraraTia.SoundMaker.Preview;
using BraraTia.SoundMaker.Profile;
using BraraTia.SoundMaker.Windows.Forms;
using BraraTia.SoundRuntime;

namespace PreviewExample
{
    /// <summary>
    /// サウンドエディタ(アドインのホスト)の役だけを行う例。標準入力の1行を1操作として UI スレッドで行う。
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// One slot per bank index from 0 to BankCount-1, filled in Main; the bank and instrument
        /// actions index it directly, so a slot number outside that range throws and is printed as
        /// an error.
        /// </summary>
        private static readonly PreviewBankCafe[] _banks = new PreviewBankCafe[PreviewBankManagerCafe.BankCount];
        /// <summary>
        /// The container whose ValueChanged is subscribed for the sync action; it is kept so the
        /// old handler can be detached before a new target is attached.
        /// </summary>
        private static SeqVariableContainerCafe _syncTarget;
        /// <summary>
        /// Prefix used by OnSyncTargetChanged; it is assigned only when a new target is attached.
        /// </summary>
        private static string _syncLabel;

        /// <summary>
        /// プレビュープレイヤマネージャ
        /// </summary>
        public static PreviewPlayerManagerCafe Manager { get; private set; }

        /// <summary>
        /// 操作を UI スレッドで行うための隠しフォーム
        /// </summary>
        public static Form Form { get; private set; }

        /// <summary>
        /// 名前で開いているプロジェクトのコンポーネントを探す(無ければ例外)
        /// </summary>
        public static T Find<T>(string name) where T : Component
        {
            var dictionary = ApplicationBase.Instance.ProjectService.ComponentDictionary;
            // A name can map to several components, so the first one of the requested type is
            // taken; an unknown name and a name with no component of type T end in the same
            // exception.
            T item = dictionary.Contains(name) ? dictionary[name].OfType<T>().FirstOrDefault() : null;
            if (item == null)
            {
                throw new ApplicationException(typeof(T).Name + " '" + name + "' not found");
            }
            return item;
        }

        /// <summary>
        /// 番号でプレビュープレイヤを取得する
        /// </summary>
        public static PreviewPlayerCafe Player(string index)
        {
            // The index is parsed on each call, so a non-numeric or out-of-range index throws;
            // ReadActions catches it and prints it as an error.
            return Manager.PreviewPlayers[int.Parse(index)];
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the thread that runs the message
        /// loop, and this thread later runs Application.Run.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: PreviewExample PROJECT.fspj   (then one action a line on stdin; 'help' lists them)");
                return 1;
            }

            // Constructed before anything reads ApplicationBase.Instance; the new object itself is
            // not stored.
            new FormsApplicationCafe();
            // The full path is taken so that a relative argument resolves against the current
            // directory at launch.
            ApplicationBase.Instance.ProjectService.Open(Path.GetFullPath(args[0]));

            // The audio layers start in the order AX, AI, sound system; the calls after
            // Application.Run undo them in the opposite order.
            Global.AXInit();
            Global.AIInit(0);
            SoundSystemCafe.InitSoundSystem(3, 4);

            Form = new Form();
            IntPtr handle = Form.Handle; // 表示せずにハンドルだけ作り、このスレッドのメッセージループで動かす
            // The preview manager is given this form, so work it marshals goes to the same thread
            // that runs the actions.
            PreviewManagerCafe.Instance.InvokeControl = Form;

            Manager = new PreviewPlayerManagerCafe();
            PreviewManagerCafe.Instance.PreviewPlayerManager = Manager;
            Manager.Initialize();
            foreach (PreviewPlayerCafe player in Manager.PreviewPlayers)
            {
                // Each player prints its own state changes as they happen, apart from the states
                // action.
                player.PlayerStateChanged += (sender, e) => Console.WriteLine("player {0}: {1}", sender.Index, sender.State);
            }
            var bankManager = new PreviewBankManagerCafe();
            // The index is a uint because PreviewBankCafe takes it as a uint.
            for (uint i = 0; i < _banks.Length; i++)
            {
                _banks[i] = new PreviewBankCafe(bankManager, i);
            }

            // Registrations assign through the indexer, so a later Register call replaces an
            // earlier action of the same name. help is added last and reads the keys when it runs,
            // so it lists every action in sorted order.
            var actions = new Dictionary<string, Action<string[]>>();
            Register(actions);
            TargetActions.Register(actions);
            EffectActions.Register(actions);
            EditActions.Register(actions);
            actions["help"] = a => Console.WriteLine("actions: " + string.Join(" ", actions.Keys.OrderBy(k => k)));

            // Marked as background so that a thread blocked in ReadLine does not keep the process
            // alive after Main returns.
            var reader = new Thread(() => ReadActions(actions)) { IsBackground = true };
            reader.Start();
            Console.WriteLine("ready");
            // Runs with no main form until ExitThread is called on this thread, which ReadActions
            // posts when input ends.
            Application.Run();

            Manager.Uninitialize();
            SoundSystemCafe.ShutdownSoundSystem();
            Global.AIReset();
            Global.AXQuit();
            return 0;
        }

        /// <summary>
        /// 標準入力から1行ずつ読み、UI スレッドで操作を行う
        /// </summary>
        private static void ReadActions(IDictionary<string, Action<string[]>> actions)
        {
            string line;
            // A null from ReadLine means end of input and ends the loop just as "quit" does.
            while ((line = Console.In.ReadLine()) != null)
            {
                // Runs of spaces and tabs collapse, so "play  0\tBGM" gives the words play, 0 and
                // BGM.
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Blank lines and lines whose first word starts with # are skipped, so input
                // scripts can hold comments.
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                // sleep waits on the reader thread, not the UI thread, so player events keep
                // arriving during the wait. "sleep 500" delays the next command by 500 ms, and a
                // missing or bad number is printed as an error.
                if (words[0] == "sleep")
                {
                    try
                    {
                        Thread.Sleep(int.Parse(words[1]));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("error: " + ex.Message);
                    }
                    continue;
                }

                // Invoke blocks until the action has finished on the UI thread, so the output of
                // one command is complete before the next line is read.
                Form.Invoke(new MethodInvoker(() =>
                {
                    try
                    {
                        Action<string[]> action;
                        if (!actions.TryGetValue(words[0], out action))
                        {
                            throw new ApplicationException("unknown action '" + words[0] + "' (try 'help')");
                        }
                        // The action receives only the words after its name; too few words show up
                        // as an index exception, which the catch below prints.
                        action(words.Skip(1).ToArray());
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("error: " + ex.Message);
                    }
                }));
            }
            // Posted with BeginInvoke so that this thread does not wait; ExitThread then ends
            // Application.Run in Main.
            Form.BeginInvoke(new MethodInvoker(Application.ExitThread));
        }

        /// <summary>
        /// PC でのプレビューの操作を登録する
        /// </summary>
        private static void Register(IDictionary<string, Action<string[]>> actions)
        {
            // play N NAME / pause N / stop N / repeat N on|off / states
            actions["play"] = a =>
            {
                // a[0] is the player index and a[1] the sound name.
                var sound = Find<Sound>(a[1]);
                var stream = sound as StreamSound;
                if (stream != null)
                {
                    // 再生するトラックとミュートの指定をエディタと同じく一時パラメータで付ける
                    PreviewStreamSound.RemovePlayParameter(stream);
                    PreviewStreamSound.AddPlayParameter(stream);
                }
                Player(a[0]).Play(sound);
            };
            actions["pause"] = a => Player(a[0]).Pause();
            actions["stop"] = a => Player(a[0]).Stop();
            actions["repeat"] = a =>
            {
                // Any word other than "on" turns repeat off. For example, "repeat 1 yes" turns it
                // off, and the echo reads the property back.
                Player(a[0]).Repeat = a[1] == "on";
                Console.WriteLine("repeat {0}: {1}", a[0], Player(a[0]).Repeat ? "on" : "off");
            };
            actions["states"] = a =>
            {
                foreach (PreviewPlayerCafe p in Manager.PreviewPlayers)
                {
                    Console.WriteLine("player {0}: {1} {2}{3}", p.Index, p.State, p.Item == null ? "-" : p.Item.Name, p.Repeat ? " repeat" : "");
                }
            };

            // volume NAME V / mute N TRACK on|off / level
            actions["volume"] = a =>
            {
                var sound = Find<Sound>(a[0]);
                // The echo reads Volume back, so it shows the value the setter kept.
                sound.Volume = int.Parse(a[1]);
                Console.WriteLine("volume {0} = {1}", sound.Name, sound.Volume);
            };
            actions["mute"] = a =>
            {
                var player = Player(a[0]);
                // Muting needs a stream sound to be the player's current item; the track number
                // indexes that sound's children, which are cast to StreamSoundTrack.
                var stream = player.Item as StreamSound;
                if (stream == null)
                {
                    throw new ApplicationException("player " + a[0] + " has no stream sound");
                }
                var track = (StreamSoundTrack)stream.Children[int.Parse(a[1])];
                track.PreviewMute = a[2] == "on";
                // The flag is stored on the track first, then the same value is passed to the
                // player.
                player.MuteChannel(track, track.PreviewMute);
                Console.WriteLine("mute {0} track {1}: {2}", a[0], a[1], track.PreviewMute ? "on" : "off");
            };
            actions["level"] = a => PrintLevel();

            // global set NO V / global get / local N set NO V / local N get / track N T set NO V / track N T get
            // set は Edit の変数に値を入れてプレイヤに設定し、get はプレイヤから Current に読み戻して表示する
            actions["global"] = a =>
            {
                var set = Manager.GlobalVariables;
                // Any first word other than "set" is treated as a read. For example, "global get"
                // and "global x" both print the values.
                if (a[0] == "set")
                {
                    SetVariable(set.Edit, a[1], a[2]);
                    Manager.SetGlobalVariables();
                    Console.WriteLine("global set {0} = {1}", a[1], a[2]);
                    return;
                }
                Manager.UpdateGlobalVariables();
                PrintVariables("global", set.Current);
            };
            actions["local"] = a =>
            {
                var player = Player(a[0]);
                if (a[1] == "set")
                {
                    SetVariable(player.LocalVariables.Edit, a[2], a[3]);
                    player.SetLocalVariables();
                    Console.WriteLine("local {0} set {1} = {2}", a[0], a[2], a[3]);
                    return;
                }
                player.UpdateLocalVariables();
                PrintVariables("local " + a[0], player.LocalVariables.Current);
            };
            actions["track"] = a =>
            {
                var player = Player(a[0]);
                // Parsed once as a uint: it is cast to int to index Items and passed unchanged to
                // the Set and Update calls.
                uint trackNo = uint.Parse(a[1]);
                var set = player.TrackVariables.Items[(int)trackNo];
                if (a[2] == "set")
                {
                    SetVariable(set.Edit, a[3], a[4]);
                    player.SetTrackVariables(trackNo);
                    Console.WriteLine("track {0} {1} set {2} = {3}", a[0], a[1], a[3], a[4]);
                    return;
                }
                player.UpdateTrackVariables(trackNo);
                PrintVariables("track " + a[0] + " " + a[1], set.Current);
            };

            // sync global / sync local N / sync track N T / sync off : ウォッチャの同期対象
            actions["sync"] = a =>
            {
                SeqVariableContainerCafe target = null;
                string label = "off";
                // "off" or any unknown word leaves target null, so the old watcher is detached and
                // the settings are cleared.
                switch (a[0])
                {
                    case "global": target = Manager.GlobalVariables.Current; label = "global"; break;
                    case "local": target = Player(a[1]).LocalVariables.Current; label = "local " + a[1]; break;
                    case "track": target = Player(a[1]).TrackVariables.Items[int.Parse(a[2])].Current; label = "track " + a[1] + " " + a[2]; break;
                }
                // The handler is detached from the previous target first, so at most one container
                // prints changes at a time.
                if (_syncTarget != null)
                {
                    _syncTarget.ValueChanged -= OnSyncTargetChanged;
                }
                _syncTarget = target;
                if (target != null)
                {
                    target.ValueChanged += OnSyncTargetChanged;
                    _syncLabel = label;
                }
                // Gets the same container as the watcher, or null when sync is off.
                Manager.Settings.SyncTargetVariables = target;
                Console.WriteLine("sync: " + label);
            };

            // bank SLOT NAME|- / instrument SLOT PROGRAM
            actions["bank"] = a =>
            {
                var slot = _banks[int.Parse(a[0])];
                // "-" empties the slot; any other word must name a SoundSetBank.
                var bank = a[1] == "-" ? null : Find<SoundSetBank>(a[1]);
                slot.Item = bank;
                // Reading Item back shows whether the slot accepted the assignment; a different
                // value is reported as a bank that cannot be opened.
                if (slot.Item != bank)
                {
                    throw new ApplicationException("cannot open bank '" + a[1] + "'");
                }
                Console.WriteLine("bank {0}: {1}", a[0], bank == null ? "-" : a[1]);
            };
            actions["instrument"] = a =>
            {
                var instrument = _banks[int.Parse(a[0])].GetInstrument(int.Parse(a[1]));
                // GetInstrument can give null, which is printed as "none".
                Console.WriteLine("instrument {0} {1}: {2}", a[0], a[1], instrument == null ? "none" : instrument.Name);
            };

            // measure NAME [SECONDS]
            actions["measure"] = a =>
            {
                var sound = Find<SequenceSound>(a[0]);
                // The preview sound is made directly from the component without going through a
                // player; the cast expects a sequence preview.
                var preview = (PreviewSequenceSoundCafe)PreviewPlayerCafe.CreatePreviewSound(sound);
                var data = new ProjectProfileService.MeasureWaveReferenceCount.Data();
                // The optional second word sets the length to measure; with no second word, 30 is
                // used.
                preview.MeasureWaveReferenceCount(a.Length > 1 ? int.Parse(a[1]) : 30, data);
                // The total is the sum of the counts over all bank, program, key and velocity
                // entries.
                Console.WriteLine("measure {0}: {1} note(s)", sound.Name, data.Counts.Values.Sum());
                foreach (var count in data.Counts.OrderBy(c => c.Key))
                {
                    Console.WriteLine("  bank {0} program {1} key {2} velocity {3}: {4}",
                        count.Key.bankNo, count.Key.programNo, count.Key.key, count.Key.velocity, count.Value);
                }
            };
        }

        /// <summary>
        /// 同期対象の Current が変わったら表示する(最初の読み込みは 16 個そろってから)
        /// </summary>
        private static void OnSyncTargetChanged(object sender, EventArgs e)
        {
            // The cast holds because the handler is attached only to SeqVariableContainerCafe
            // targets in the sync action.
            var container = (SeqVariableContainerCafe)sender;
            if (container.Variables.All(v => v.Value != SeqVariableCafe.InvalidValue))
            {
                PrintVariables("current " + _syncLabel, container);
            }
        }

        private static void SetVariable(SeqVariableContainerCafe container, string no, string value)
        {
            // The variable is looked up before the value is parsed, and both parses happen before
            // any assignment, so a bad number leaves the variable unchanged.
            var variable = container.Variables[int.Parse(no)];
            variable.Value = int.Parse(value);
            variable.Checked = true;
        }

        private static void PrintVariables(string label, SeqVariableContainerCafe container)
        {
            // Values are printed in index order, with any unread InvalidValue shown as its raw
            // number.
            Console.WriteLine("{0}: {1}", label, string.Join(" ", container.Variables.Select(v => v.Value.ToString())));
        }

        /// <summary>
        /// サウンドスレッドを止めて 30ms 分を合成し、出力の左右のピークと発音中のボイス数を表示する
        /// </summary>
        private static void PrintLevel()
        {
            const int sampleRate = 32000;
            // Multiplying before dividing keeps integer precision. For example, 2 channels at 3 ms
            // per frame gives 2 * 3 * 32000 / 1000 = 192 shorts.
            var buffer = new short[Global.CHANNEL_COUNT * Global.MSEC_PER_FRAME * sampleRate / 1000];
            int left = 0, right = 0;
            // The sound thread is paused and locked so that only this method advances frames; the
            // finally block undoes both in reverse order even if synthesis throws.
            SoundSystemCafe.SoundThreadPause(true);
            SoundSystemCafe.LockSoundThread();
            try
            {
                for (int frame = 0; frame < 10; frame++)
                {
                    SoundSystemCafe.SoundFrameProcess();
                    Global.AXSynthesize(buffer, sampleRate);
                    // Samples are read as interleaved left and right pairs, and the i + 1 bound
                    // drops a trailing odd sample.
                    for (int i = 0; i + 1 < buffer.Length; i += 2)
                    {
                        // Widened to int before Abs, because Math.Abs of short.MinValue (-32768)
                        // would throw OverflowException.
                        left = Math.Max(left, Math.Abs((int)buffer[i]));
                        right = Math.Max(right, Math.Abs((int)buffer[i + 1]));
                    }
                }
            }
            finally
            {
                SoundSystemCafe.UnlockSoundThread();
                SoundSystemCafe.SoundThreadPause(false);
            }
            // L and R are the peaks over all 10 frames, and the voice count is read after the
            // sound thread has resumed.
            Console.WriteLine("level: L={0} R={1} voices={2}", left, right, SoundSystemCafe.GetActiveVoiceCount());
        }
    }
}
