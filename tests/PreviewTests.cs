/*
 * PC preview tests that drive the real sound runtime through PreviewPlayerManagerCafe. Each test
 * gets a fresh instance: the constructor opens the project and starts AX, AI and the sound system.
 * It then builds the manager on a hidden form's UI thread and records every player state change.
 * Dispose undoes these steps in reverse order. Ui runs code on that thread and rethrows its
 * exceptions on the test thread. WaitFor polls a condition, and Level measures the output peak by
 * synthesizing frames while the sound thread is held.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundMaker.Framework;
using BraraTia.SoundMaker.Preview;
using BraraTia.SoundMaker.Profile;
using BraraTia.SoundMaker.Windows.Forms;
using BraraTia.SoundRuntime;
using Xunit;

/// <summary>
/// PC でのプレビュー (プレビュープレイヤ、シーケンス変数、バンクスロット、波形参照回数) のテストです。
/// アドインの例と同じく、隠しフォームの UI スレッドで PreviewPlayerManagerCafe を操作します。
/// </summary>
[Collection("Global")]
public class PreviewTests : IDisposable
{
    /// <summary>
    /// Resolved from this source file's directory, not the build output, through CallerFilePath.
    /// </summary>
    private static readonly string ProjectPath =
        Path.GetFullPath(Path.Combine(SourceDir(), "..", "examples", "PreviewExample", "Project", "Preview.fspj"));

    /// <summary>
    /// Lazy, so all tests share one form and one UI thread; the thread is a background thread so it
    /// does not keep the process alive.
    /// </summary>
    private static readonly Lazy<Form> UiForm = new Lazy<Form>(() =>
    {
        Form form = null;
        var ready = new ManualResetEventSlim();
        var thread = new Thread(() =>
        {
            form = new Form();
            // Reading Handle creates the window, so Invoke can be used as soon as ready is set.
            IntPtr handle = form.Handle;
            ready.Set();
            // A message loop without a main form runs until the thread ends and handles the calls
            // queued by Invoke.
            Application.Run();
        });
        thread.IsBackground = true;
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        ready.Wait();
        return form;
    });

    /// <summary>
    /// Entries look like "0:Playing", player index then state.
    /// </summary>
    private readonly List<string> _states = new List<string>();
    private PreviewPlayerManagerCafe _manager;

    public PreviewTests()
    {
        ExporterConsole.EnsureEntryAssembly();
        new FormsApplicationCafe();
        ApplicationBase.Instance.ProjectService.Open(ProjectPath);

        Global.AXInit();
        Global.AIInit(0);
        SoundSystemCafe.InitSoundSystem(3, 4);

        // Set before the manager is created, so the manager is given the UI control from the
        // start.
        PreviewManagerCafe.Instance.InvokeControl = UiForm.Value;
        Ui(() =>
        {
            _manager = new PreviewPlayerManagerCafe();
            PreviewManagerCafe.Instance.PreviewPlayerManager = _manager;
            _manager.Initialize();
            foreach (PreviewPlayerCafe player in _manager.PreviewPlayers)
            {
                // Appends under a lock because States reads the list from the test thread.
                player.PlayerStateChanged += (sender, e) =>
                {
                    lock (_states)
                    {
                        _states.Add(sender.Index + ":" + sender.State);
                    }
                };
            }
        });
    }

    public void Dispose()
    {
        // Uninitialize runs on the UI thread, where the manager was created.
        Ui(() => _manager.Uninitialize());
        PreviewManagerCafe.Instance.PreviewPlayerManager = null;
        PreviewManagerCafe.Instance.InvokeControl = null;
        SoundSystemCafe.ShutdownSoundSystem();
        Global.AIReset();
        Global.AXQuit();
    }

    [Fact]
    public void WaveSoundPlaysToItsEndAndTheWatcherReportsEachState()
    {
        Ui(() => Player(0).Play(Find<Sound>("WSD_Half")));

        // The first recorded state is Stopped, so the wait needs a Playing followed by a final
        // Stopped.
        WaitFor(() => States(0).LastOrDefault() == "Stopped" && States(0).Contains("Playing"));
        Assert.Equal(new[] { "Stopped", "Playing", "Stopped" }, States(0));
        Assert.Equal(0, SoundSystemCafe.GetActiveVoiceCount());
    }

    [Fact]
    public void SequenceVariablesAreSetReadBackAndKeptCurrentByTheWatcher()
    {
        Ui(() =>
        {
            SetVariable(_manager.GlobalVariables.Edit, 3, 42);
            _manager.SetGlobalVariables();
            // Reads the values back into Current, which the assertion below checks.
            _manager.UpdateGlobalVariables();
            Player(1).Play(Find<Sound>("SEQ_Text"));
        });
        Assert.Equal(42, _manager.GlobalVariables.Current.Variables[3].Value);
        WaitFor(() => Player(1).State == PreviewPlayerState.Playing);

        var local = Player(1).LocalVariables;
        var track = Player(1).TrackVariables.Items[2];
        Ui(() =>
        {
            SetVariable(track.Edit, 5, -4);
            Player(1).SetTrackVariables(2);
            Player(1).UpdateTrackVariables(2);
            // Makes the local variables the sync target, so the watcher reads them back without an
            // Update call.
            _manager.Settings.SyncTargetVariables = local.Current;
            SetVariable(local.Edit, 1, 7);
            Player(1).SetLocalVariables();
        });
        Assert.Equal(-4, track.Current.Variables[5].Value);

        // ローカル変数は Update を呼ばずに、同期対象としてウォッチャが読み戻す
        WaitFor(() => local.Current.Variables[1].Value == 7);
    }

    [Fact]
    public void BankSlotAttachesASoundSetBankAndFindsItsInstruments()
    {
        // A fresh slot on its own bank manager; no player or UI thread is involved.
        var slot = new PreviewBankCafe(new PreviewBankManagerCafe(), 0);

        slot.Item = Find<SoundSetBank>("BANK_Example");
        Assert.True(slot.IsEnabled);
        Assert.Equal("INST_Sine", slot.GetInstrument(0).Name);
        // Index 5 has no instrument and gives null, not an exception.
        Assert.Null(slot.GetInstrument(5));

        slot.Reset();
        Assert.Null(slot.GetInstrument(0));
    }

    [Fact]
    public void MeasureCountsTheWaveReferencesOfASequenceWhileTheRuntimeRuns()
    {
        var preview = (PreviewSequenceSoundCafe)PreviewPlayerCafe.CreatePreviewSound(Find<Sound>("SEQ_Text"));
        var data = new ProjectProfileService.MeasureWaveReferenceCount.Data();

        preview.MeasureWaveReferenceCount(5, data);

        Assert.Equal(1, data.Counts[(0, 0, 60, 100)]);
        Assert.Equal(1, data.Counts[(0, 0, 72, 100)]);
        // The sum of 2 means no key other than the two checked above was counted.
        Assert.Equal(2, data.Counts.Values.Sum());
    }

    [Fact]
    public void RepeatStartsTheSoundAgainUntilItIsTurnedOff()
    {
        Ui(() =>
        {
            // Set before Play so that the first playback already repeats.
            Player(0).Repeat = true;
            Player(0).Play(Find<Sound>("WSD_Half"));
        });

        // 鳴り終わって 1 秒後にもう一度鳴る
        WaitFor(() => SoundSystemCafe.GetActiveVoiceCount() > 0);
        WaitFor(() => SoundSystemCafe.GetActiveVoiceCount() == 0);
        // Voices appear, drop to zero and appear again: one full restart.
        WaitFor(() => SoundSystemCafe.GetActiveVoiceCount() > 0);

        Ui(() => Player(0).Repeat = false);
        WaitFor(() => Player(0).State == PreviewPlayerState.Stopped && SoundSystemCafe.GetActiveVoiceCount() == 0);
        // 1.8 s is longer than the 1-second gap, so a restart that is still pending would show up
        // here.
        Thread.Sleep(1800);
        Assert.Equal(0, SoundSystemCafe.GetActiveVoiceCount());
        Assert.Equal(PreviewPlayerState.Stopped, Player(0).State);
    }

    [Fact]
    public void PauseAndResumeFollowTheSoundAndABusyPlayerTakesANewSound()
    {
        Ui(() => Player(0).Play(Find<Sound>("WSD_Loop")));
        WaitFor(() => Player(0).State == PreviewPlayerState.Playing);

        Ui(() => Player(0).Pause());
        WaitFor(() => Player(0).State == PreviewPlayerState.Paused);
        // A paused sound produces no output at all.
        Assert.Equal(0, Level());

        // A second Pause resumes playback, so Pause works as a toggle.
        Ui(() => Player(0).Pause());
        WaitFor(() => Player(0).State == PreviewPlayerState.Playing);
        Assert.True(Level() > 0);

        // 鳴っているプレイヤに別のサウンド: 前の音は止まり、新しい音が終わると止まる
        Ui(() => Player(0).Play(Find<Sound>("WSD_Half")));
        // Item switches at once, before the old sound has reported its stop.
        Assert.Equal("WSD_Half", Player(0).Item.Name);
        // Three Stopped entries: the one before playback, the stop of the replaced loop and the
        // end of WSD_Half.
        WaitFor(() => States(0).Count(s => s == "Stopped") >= 3);
        Assert.Equal(0, SoundSystemCafe.GetActiveVoiceCount());
    }

    [Fact]
    public void VolumeChangesAndTrackMuteReachThePlayingVoices()
    {
        // Parameters の変更 → OnSoundParameterChanged → PreviewPlayerOperator → 再生中のボイス
        var sound = Find<Sound>("WSD_Loop");
        Ui(() => Player(2).Play(sound));
        WaitFor(() => Player(2).State == PreviewPlayerState.Playing);
        int loud = Level();
        Ui(() => sound.Volume = sound.Volume / 4);
        // Allows 5% of the full level either way: with loud = 20000 the range is 4500 to 5500.
        Assert.InRange(Level(), loud / 4 - loud / 20, loud / 4 + loud / 20);
        Ui(() => Player(2).Stop());

        // ストリームはトラックの Volume もトラックのボイスに届き、ミュートはそのトラックだけを消す
        var stream = Find<StreamSound>("STRM_Long");
        var tracks = stream.Children.Cast<StreamSoundTrack>().ToArray();
        Ui(() =>
        {
            PreviewStreamSound.AddPlayParameter(stream);
            Player(3).Play(stream);
        });
        WaitFor(() => Player(3).State == PreviewPlayerState.Playing);
        // Track 1 is silenced, so from here on any output comes from track 0 alone.
        Ui(() => tracks[1].Volume = 0);
        Assert.True(Level() > 0);
        Ui(() => Player(3).MuteChannel(tracks[0], true));
        // Muting track 0 then leaves no audible track, so the peak must be 0.
        Assert.Equal(0, Level());
    }

    [Fact]
    public void SequenceWithAMissingBankFailsWithItsMessageAndThePlayerStaysUsable()
    {
        // Ui rethrows on the test thread, which lets Assert.Throws see an exception raised on the
        // UI thread.
        var error = Assert.Throws<ApplicationException>(() => Ui(() => Player(0).Play(Find<Sound>("SEQ_NoBank"))));
        Assert.Contains("BANK_Missing", error.Message);
        Assert.Equal(PreviewPlayerState.Disabled, Player(0).State);

        Ui(() => Player(0).Play(Find<Sound>("WSD_Half")));
        WaitFor(() => Player(0).State == PreviewPlayerState.Playing);
    }

    private PreviewPlayerCafe Player(int index)
    {
        return _manager.PreviewPlayers[index];
    }

    private List<string> States(int index)
    {
        lock (_states)
        {
            // Copies under the lock; Substring(2) strips the "0:" prefix.
            return _states.Where(s => s.StartsWith(index + ":")).Select(s => s.Substring(2)).ToList();
        }
    }

    private static void Ui(Action action)
    {
        Exception error = null;
        // Invoke blocks until the action has run; the exception is caught so it can be rethrown
        // outside Invoke.
        UiForm.Value.Invoke(new MethodInvoker(() =>
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                error = ex;
            }
        }));
        if (error != null)
        {
            throw error;
        }
    }

    private static void WaitFor(Func<bool> condition, int timeout = 4000)
    {
        // Default 4 s; fails with "timed out" and polls every 20 ms.
        var end = DateTime.Now.AddMilliseconds(timeout);
        while (!condition())
        {
            Assert.True(DateTime.Now < end, "timed out");
            Thread.Sleep(20);
        }
    }

    private static T Find<T>(string name) where T : Component
    {
        // Single requires exactly one component of type T under the name.
        return ApplicationBase.Instance.ProjectService.ComponentDictionary[name].OfType<T>().Single();
    }

    private static void SetVariable(SeqVariableContainerCafe container, int no, int value)
    {
        container.Variables[no].Value = value;
        container.Variables[no].Checked = true;
    }

    /// <summary>
    /// サウンドスレッドを止めて 30ms 分を合成し、出力のピークを返します。
    /// </summary>
    private static int Level()
    {
        // 32 samples per millisecond at 32000 Hz, for each channel and each millisecond of a
        // frame.
        var buffer = new short[Global.CHANNEL_COUNT * Global.MSEC_PER_FRAME * 32];
        int peak = 0;
        // Pausing and locking keep the sound thread from processing frames while this method does;
        // finally releases them in reverse order.
        SoundSystemCafe.SoundThreadPause(true);
        SoundSystemCafe.LockSoundThread();
        try
        {
            for (int frame = 0; frame < 10; frame++)
            {
                SoundSystemCafe.SoundFrameProcess();
                Global.AXSynthesize(buffer, 32000);
                // The sample is widened to int first, so the absolute value of -32768 does not
                // overflow.
                peak = Math.Max(peak, buffer.Max(s => Math.Abs((int)s)));
            }
        }
        finally
        {
            SoundSystemCafe.UnlockSoundThread();
            SoundSystemCafe.SoundThreadPause(false);
        }
        return peak;
    }

    private static string SourceDir([CallerFilePath] string path = null)
    {
        return Path.GetDirectoryName(path);
    }
}
