/*
 * Tests sequence sound playback through the exporter console and through the preview and
 * file-manager classes directly. The example project is found relative to this source file and
 * exported once into a temporary directory; the two pitch tests share that output. Other tests
 * copy parts of the example into fresh temporary directories and write small projects of their
 * own. Pitch is checked by counting zero crossings in the left channel of the rendered WAV, with
 * each window kept clear of the change between notes. The Global collection keeps these tests from
 * running in parallel with other tests in it, which matters for static calls such as the global
 * sequence variables.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BraraTia.SoundMaker.FileFormats;
using BraraTia.SoundMaker.Preview;
using BraraTia.SoundMaker.Profile;
using BraraTia.SoundMaker.Windows.Forms;
using Xunit;

/// <summary>
/// シーケンスサウンド (テキストと MIDI) の書き出し、開始ラベル、エラー、波形参照回数、変数のテストです。
/// </summary>
[Collection("Global")]
public class SequenceTests
{
    /// <summary>
    /// Frame rate of the exported WAV files; Frequency also uses it to turn seconds into sample
    /// indices.
    /// </summary>
    private const int SampleRate = 32000;

    /// <summary>
    /// Resolves ../examples/Project against the directory this file was compiled from, so the
    /// source tree must exist at that path when the tests run.
    /// </summary>
    private static readonly string ExampleDir = Path.GetFullPath(Path.Combine(SourceDir(), "..", "examples", "Project"));

    /// <summary>
    /// Runs the exporter only on first use and caches the output directory. Lazy's default
    /// thread-safe mode also caches an exception, so a failed export fails every test that reads
    /// Value with the same error. The -t 3 option limits the render time.
    /// </summary>
    private static readonly Lazy<string> ExampleOutput = new Lazy<string>(() =>
    {
        var output = NewTempDir();
        string error;
        Assert.True(Run(out error, "-s", "-t", "3", "-o", output, Path.Combine(ExampleDir, "Example.fspj")), error);
        return output;
    });

    [Fact]
    public void TextSequenceExportPlaysTheBankWaveAtTheNotesPitchesAndTimes()
    {
        // cn4 (261.6 Hz) を 0.5 秒、cn5 (523.3 Hz) を 0.5 秒 (原音キー 67 = 392 Hz のサイン波)
        var left = ReadLeft(Path.Combine(ExampleOutput.Value, "SEQ_Text.wav"));
        // Two notes of 0.5 s each give one second at 32 kHz, allowed to be off by 1 percent.
        Assert.InRange(left.Length, SampleRate * 0.99, SampleRate * 1.01);
        // A window ending at 0.49 s holds about 128 periods of 261.6 Hz. That is about 256
        // crossings, which Frequency turns back into roughly 261 Hz.
        Assert.InRange(Frequency(left, 0.0, 0.49), 255, 268);
        // Starting at 0.51 s keeps the change between notes at 0.5 s out of both windows.
        Assert.InRange(Frequency(left, 0.51, 0.99), 512, 535);
    }

    [Fact]
    public void MidiSequenceExportKeepsTempoProgramsAndOneTrackPerChannel()
    {
        // テンポ 100: チャンネル 0 の en4 (329.6 Hz) を 0.6 秒、続けてチャンネル 1 の en5 (659.3 Hz) を 0.6 秒
        var left = ReadLeft(Path.Combine(ExampleOutput.Value, "SEQ_Smf.wav"));
        // 0.6 s is one beat at tempo 100, so the two notes give 1.2 s.
        Assert.InRange(left.Length, SampleRate * 1.19, SampleRate * 1.21);
        Assert.InRange(Frequency(left, 0.0, 0.59), 322, 338);
        Assert.InRange(Frequency(left, 0.61, 1.19), 645, 675);
    }

    [Fact]
    public void MeasureWaveReferenceCountCountsEveryNotePlayed()
    {
        // EnsureEntryAssembly comes before FormsApplicationCafe is created, as in every test here
        // that builds the application directly.
        ExporterConsole.EnsureEntryAssembly();
        var app = new FormsApplicationCafe();
        app.ProjectService.Open(Path.Combine(ExampleDir, "Example.fspj"));
        var sound = app.ProjectService.SequenceSounds.Single(item => item.Name == "SEQ_Smf");
        var preview = new PreviewSequenceSoundCafe(sound, app.ProjectService, OutputWaveFileRenderType.k32KHz);

        var data = new ProjectProfileService.MeasureWaveReferenceCount.Data();
        preview.MeasureWaveReferenceCount(10, data);

        // The exact count of 2 proves no other key was added. Each count of 1 shows that each of
        // the two notes played is counted once; the two keys differ only in their third field.
        Assert.Equal(2, data.Counts.Count);
        Assert.Equal(1, data.Counts[(0, 0, 64, 100)]);
        Assert.Equal(1, data.Counts[(0, 0, 76, 100)]);
    }

    [Fact]
    public void VariablesSetBeforePrepareAreInForceInThePlayer()
    {
        ExporterConsole.EnsureEntryAssembly();
        var app = new FormsApplicationCafe();
        app.ProjectService.Open(Path.Combine(ExampleDir, "Example.fspj"));
        var sound = app.ProjectService.SequenceSounds.Single(item => item.Name == "SEQ_Text");
        var preview = new PreviewSequenceSoundCafe(sound, app.ProjectService, OutputWaveFileRenderType.k32KHz);

        // Local and track variables are set on this preview and the global one through a static
        // call, all before Prepare. The assertions then show that Prepare keeps them rather than
        // resetting them.
        preview.SetLocalVariable(3, 7);
        preview.SetTrackVariable(2, 5, -4);
        PreviewSequenceSoundCafe.SetGlobalVariable(1, 300);
        preview.Prepare();

        Assert.Equal(7, preview.GetLocalVariable(3));
        Assert.Equal(-4, preview.GetTrackVariable(2, 5));
        // A local variable that was never set reads 0.
        Assert.Equal(0, preview.GetLocalVariable(4));
        Assert.Equal(300, PreviewSequenceSoundCafe.GetGlobalVariable(1));
        preview.Stop();
    }

    [Fact]
    public void StartLabelBankAndFileErrorsAreReportedByTheExporter()
    {
        var dir = NewTempDir();
        // Copies only the bank, its two waves and text.fseq into a fresh directory, creating
        // subfolders as needed, so the relative paths in the projects written below resolve there.
        foreach (var file in new[] { "Example.fbnk", "wave/inst_sine.wav", "wave/inst_square.wav", "seq/text.fseq" })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, file)));
            File.Copy(Path.Combine(ExampleDir, file), Path.Combine(dir, file));
        }
        // Written next to the copied sequence so the last case can point a project at it.
        File.WriteAllText(Path.Combine(dir, "seq", "bad.fseq"), "Main:\n    prg 0\n    jump Main\n");

        // 開始ラベルから再生します (cn5 だけが 0.5 秒)。
        string error;
        var project = WriteProject(dir, "seq/text.fseq", "High", "BANK_Example");
        Assert.True(Run(out error, "-s", "-o", dir, project), error);
        var left = ReadLeft(Path.Combine(dir, "SEQ_Test.wav"));
        // Only half a second of audio means the notes before the label were not rendered.
        Assert.InRange(left.Length, SampleRate * 0.49, SampleRate * 0.51);
        Assert.InRange(Frequency(left, 0.0, 0.49), 512, 535);

        // Each later case rewrites Test.fsst and Test.fspj in the same directory, so a run sees
        // only the latest project; every failing run returns false and reports through the error
        // text.
        project = WriteProject(dir, "seq/text.fseq", "Nowhere", "BANK_Example");
        Assert.False(Run(out error, "-s", "-o", dir, project));
        Assert.Contains("Error: The start label \"Nowhere\" is not found in the sequence.", error);

        project = WriteProject(dir, "seq/text.fseq", string.Empty, "BANK_Missing");
        Assert.False(Run(out error, "-s", "-o", dir, project));
        Assert.Contains("Error: The target bank \"BANK_Missing\" is not found.", error);

        project = WriteProject(dir, "seq/missing.fseq", string.Empty, "BANK_Example");
        Assert.False(Run(out error, "-s", "-o", dir, project));
        // The message holds the full path, which depends on the temporary directory, so only its
        // fixed start and the file-name end are checked.
        Assert.Contains("Error: File not found: \"", error);
        Assert.Contains("missing.fseq\"", error);

        // 構文エラーのテキストシーケンスは変換に失敗します。
        project = WriteProject(dir, "seq/bad.fseq", string.Empty, "BANK_Example");
        Assert.False(Run(out error, "-s", "-o", dir, project));
        // A failed conversion surfaces only as this general message.
        Assert.Contains("Error: Failed to play the sound.", error);
    }

    [Fact]
    public void SeqFileManagerReadsTheLabelTableAndWatchesIncludedFiles()
    {
        ExporterConsole.EnsureEntryAssembly();
        new FormsApplicationCafe();
        var dir = NewTempDir();
        Directory.CreateDirectory(Path.Combine(dir, "inc"));
        var main = Path.Combine(dir, "main.fseq");
        var included = Path.Combine(dir, "inc", "sub.fseq");
        File.WriteAllText(main, "Main:\n    prg 1\n    fin\n#include \"inc/sub.fseq\"\n");
        File.WriteAllText(included, "; 取り込まれるファイル\nSub:\n    cn4 100, 1\n    fin\n");

        var info = SeqFileManagerCafe.Instance.LoadFile(main, SeqFileManagerCafe.FileType.Text);
        // Labels from the included file follow those of the main file in the same table.
        Assert.Equal(new[] { "Main", "Sub" }, info.LabelInfoList.Select(label => label.Name));
        Assert.Equal(0u, info.LabelInfoList["Main"].Offset);
        Assert.Equal(3u, info.LabelInfoList["Sub"].Offset);
        // Right after loading, neither file counts as newer than the loaded information.
        Assert.False(info.IsUpdateFile());

        // Only the included file is touched, a minute ahead so the change shows whatever the
        // timestamp resolution is; IsUpdateFile turning true shows that included files are watched
        // too.
        File.SetLastWriteTime(included, DateTime.Now.AddMinutes(1));
        Assert.True(info.IsUpdateFile());

        var smf = SeqFileManagerCafe.Instance.LoadFile(Path.Combine(ExampleDir, "seq", "smf.mid"), SeqFileManagerCafe.FileType.Smf);
        // For a MIDI file the table starts with Main, followed by one label per track.
        Assert.Equal(new[] { "Main", "Track0", "Track1" }, smf.LabelInfoList.Select(label => label.Name));
    }

    [Fact]
    public void ConvertersThatWriteMuchOnStandardErrorDoNotBlockTheLoad()
    {
        ExporterConsole.EnsureEntryAssembly();
        var traits = new FormsApplicationCafe().Traits.ConversionTraits;
        var dir = NewTempDir();
        var converter = Path.Combine(dir, "converter.sh");
        // The script writes 20000 lines to standard error and exits with 1. It needs /bin/sh and
        // chmod, so this test only runs on a Unix-like system.
        File.WriteAllText(converter, "#!/bin/sh\nyes 'error: bad line' | head -n 20000 >&2\nexit 1\n");
        // Marks the script executable and waits for chmod, so the script can be started by the
        // loads below.
        System.Diagnostics.Process.Start("chmod", "+x \"" + converter + "\"").WaitForExit();
        var text = Path.Combine(dir, "main.fseq");
        File.WriteAllText(text, "Main:\n    fin\n");
        var smf = Path.Combine(dir, "smf.mid");
        File.Copy(Path.Combine(ExampleDir, "seq", "smf.mid"), smf);

        var textConverter = traits.SequenceSoundTextConverterPath;
        var smfConverter = traits.SmfConverterPath;
        // Both converters point at the script. The original paths are put back in finally even if
        // an assertion throws, so the script does not stay configured after this test.
        traits.SequenceSoundTextConverterPath = converter;
        traits.SmfConverterPath = converter;
        try
        {
            // 変換に失敗したファイルは読めません (null)。エラー出力でパイプが詰まって止まることはありません。
            var load = System.Threading.Tasks.Task.Run(() => new[]
            {
                SeqFileManagerCafe.Instance.LoadFile(text, SeqFileManagerCafe.FileType.Text),
                SeqFileManagerCafe.Instance.LoadFile(smf, SeqFileManagerCafe.FileType.Smf),
            });
            Assert.True(load.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(new SeqFileManagerCafe.SeqFileInfo[] { null, null }, load.Result);
        }
        finally
        {
            traits.SequenceSoundTextConverterPath = textConverter;
            traits.SmfConverterPath = smfConverter;
        }
    }

    /// <summary>
    /// シーケンスサウンド SEQ_Test を 1 つだけ持つプロジェクトを書きます。
    /// </summary>
    private static string WriteProject(string dir, string filePath, string startPosition, string bank)
    {
        // SoundSetBank0 names the bank for the sound, and only BANK_Example is defined, pointing
        // at Example.fbnk; any other name makes the bank lookup fail.
        File.WriteAllText(Path.Combine(dir, "Test.fsst"),
            "<SoundSetFile><Body><SoundSet><SequenceSoundSet Name=\"SEQSET_Test\">" +
            "<SequenceSound Name=\"SEQ_Test\"><Parameters>" +
            "<Parameter Name=\"FilePath\" Value=\"" + filePath + "\" />" +
            "<Parameter Name=\"FileType\" Value=\"Text\" />" +
            "<Parameter Name=\"StartPosition\" Value=\"" + startPosition + "\" />" +
            "<Parameter Name=\"SoundSetBank0\" Value=\"" + bank + "\" />" +
            "</Parameters></SequenceSound></SequenceSoundSet>" +
            "<SoundSetBank Name=\"BANK_Example\"><Parameters><Parameter Name=\"FilePath\" Value=\"Example.fbnk\" /></Parameters></SoundSetBank>" +
            "</SoundSet></Body></SoundSetFile>");
        var project = Path.Combine(dir, "Test.fspj");
        // The project only references Test.fsst beside it, so FilePath values in the sound set
        // resolve against dir.
        File.WriteAllText(project,
            "<SoundProjectFile><Body><SoundProject><SoundSet Name=\"Test\"><Parameters>" +
            "<Parameter Name=\"FilePath\" Value=\"Test.fsst\" /></Parameters></SoundSet></SoundProject></Body></SoundProjectFile>");
        return project;
    }

    /// <summary>
    /// CallerFilePath makes the compiler pass this source file's path when the argument is omitted.
    /// </summary>
    private static string SourceDir([CallerFilePath] string path = null)
    {
        return Path.GetDirectoryName(path);
    }

    private static bool Run(out string error, params string[] args)
    {
        string output;
        // Standard output is discarded; callers only use the success flag and the error text.
        return ExporterConsole.Run(args, out output, out error);
    }

    private static string NewTempDir()
    {
        // A GUID in N format makes the directory name unique for each call.
        var dir = Path.Combine(Path.GetTempPath(), "SequenceTests_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>
    /// ステレオ 16 ビットの WAV の左チャンネルを読みます。
    /// </summary>
    private static short[] ReadLeft(string path)
    {
        var bytes = File.ReadAllBytes(path);
        // Assumes a 44-byte header and interleaved 16-bit stereo, so each frame takes 4 bytes and
        // its left sample is the first 2. A trailing partial frame is dropped by the division; for
        // example, a 1 s file at 32 kHz has 128044 bytes and gives 32000 samples.
        var left = new short[(bytes.Length - 44) / 4];
        for (var i = 0; i < left.Length; i++)
        {
            left[i] = BitConverter.ToInt16(bytes, 44 + i * 4);
        }
        return left;
    }

    /// <summary>
    /// 区間 [from, to] 秒の周波数をゼロ交差の数から求めます。
    /// </summary>
    private static double Frequency(short[] samples, double from, double to)
    {
        var crossings = 0;
        // Starting one past the first index keeps samples[i - 1] inside the window; the end index
        // is excluded.
        for (var i = (int)(from * SampleRate) + 1; i < (int)(to * SampleRate); i++)
        {
            // A change of sign counts as a crossing; zero counts as non-negative.
            if ((samples[i - 1] < 0) != (samples[i] < 0))
            {
                crossings++;
            }
        }
        // A sine crosses zero twice per period, so halving the count and dividing by the window
        // length in seconds gives Hz.
        return crossings / 2.0 / (to - from);
    }
}
