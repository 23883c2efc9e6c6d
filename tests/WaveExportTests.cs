/*
 * Checks WAV export of wave and stream sounds through the exporter console. Each test writes its
 * own source audio and a minimal project into a temporary directory: 16-bit PCM WAV, optionally
 * with a smpl loop, or big-endian AIFF. It runs the exporter with -o pointing at that directory
 * and reads the result back through ReadWav, which also checks the header fields. Lengths are
 * asserted in blocks of 96 frames, which is 3 ms at 32 kHz, with silence filling the last block.
 * xUnit creates a new instance for each test, so each test gets its own directory, which Dispose
 * removes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BraraTia.SoundMaker.FileFormats;
using BraraTia.SoundMaker.Preview;
using BraraTia.SoundMaker.Windows.Forms;
using Xunit;

/// <summary>
/// ウェーブサウンドとストリームサウンドの WAV 書き出し (ランタイム代替で合成) のテストです。
/// </summary>
[Collection("Global")]
public class WaveExportTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "WaveExportTests_" + Guid.NewGuid().ToString("N"));

    public WaveExportTests()
    {
        Directory.CreateDirectory(_dir);
    }

    public void Dispose()
    {
        // Recursive delete also removes the exported files and the written projects.
        Directory.Delete(_dir, true);
    }

    private static short[] Ramp(int count, int step)
    {
        // Frame i holds i * step cast to short, so callers keep the largest product in range; for
        // example, 999 * 30 = 29970.
        return Enumerable.Range(0, count).Select(i => (short)(i * step)).ToArray();
    }

    private string WriteWav(string name, int rate, int loopStart, int loopEnd, params short[][] channels)
    {
        // Every channel must be at least as long as the first; samples are interleaved frame by
        // frame.
        var frames = channels[0].Length;
        var data = new MemoryStream();
        var w = new BinaryWriter(data);
        for (var i = 0; i < frames; i++)
        {
            foreach (var channel in channels)
            {
                w.Write(channel[i]);
            }
        }

        var file = new MemoryStream();
        var f = new BinaryWriter(file);
        f.Write(Encoding.ASCII.GetBytes("RIFF"));
        // The RIFF size is written as 0 here and patched once the total length is known.
        f.Write(0);
        f.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        // A 16-byte PCM fmt chunk holds format 1, the channel count, the rate, a byte rate of rate
        // × channels × 2, a block align of channels × 2, and 16 bits; for mono at 32000 Hz that
        // gives 64000 and 2.
        f.Write(16);
        f.Write((short)1);
        f.Write((short)channels.Length);
        f.Write(rate);
        f.Write(rate * channels.Length * 2);
        f.Write((short)(channels.Length * 2));
        f.Write((short)16);
        f.Write(Encoding.ASCII.GetBytes("data"));
        f.Write((int)data.Length);
        f.Write(data.ToArray());
        // A smpl chunk is added only when loopEnd is positive. Its 60-byte body has 28 zero bytes
        // for the fields before the loop count and a count of one loop. Then come a zero cue id
        // and type, the start and the end.
        if (loopEnd > 0)
        {
            f.Write(Encoding.ASCII.GetBytes("smpl"));
            f.Write(60);
            f.Write(new byte[28]);
            f.Write(1);
            f.Write(0);
            f.Write(new byte[8]);
            f.Write(loopStart);
            // smpl stores the last looped frame, so an exclusive end of 800 is written as 799.
            f.Write(loopEnd - 1);
            f.Write(new byte[8]);
        }
        var bytes = file.ToArray();
        // Patches the RIFF size: the file length minus the 8 bytes of the RIFF id and size field.
        BitConverter.GetBytes(bytes.Length - 8).CopyTo(bytes, 4);
        var path = Path.Combine(_dir, name);
        File.WriteAllBytes(path, bytes);
        return path;
    }

    /// <summary>
    /// 32000 Hz、16 ビット、ステレオの AIFF を書きます（ビッグエンディアン）。
    /// </summary>
    private string WriteAiffStereo(string name, short[] left, short[] right)
    {
        var s = new MemoryStream();
        // Writes the low count bytes of value, most significant first; negative shorts come out as
        // their two's-complement bytes.
        Action<long, int> be = (value, count) =>
        {
            for (var i = count - 1; i >= 0; i--)
            {
                s.WriteByte((byte)(value >> (8 * i)));
            }
        };
        Action<string> id = text => s.Write(Encoding.ASCII.GetBytes(text), 0, 4);
        // The FORM size adds up the AIFF id (4), the COMM chunk with its header (26), the SSND
        // header with its offset and block size (16), and 4 bytes per stereo frame.
        id("FORM"); be(4 + 26 + 16 + left.Length * 4, 4); id("AIFF");
        id("COMM"); be(18, 4); be(2, 2); be(left.Length, 4); be(16, 2);
        // The 80-bit extended rate uses exponent 16383 + 14 and the mantissa 32000 shifted so its
        // top bit is bit 63, since 32000 lies between 2^14 and 2^15; together they encode exactly
        // 32000.
        be(16383 + 14, 2); be(32000L << 49, 8);
        // The SSND size counts its offset and block size fields, both written as zero, plus the
        // samples.
        id("SSND"); be(8 + left.Length * 4, 4); be(0, 8);
        for (var i = 0; i < left.Length; i++)
        {
            be(left[i], 2);
            be(right[i], 2);
        }
        var path = Path.Combine(_dir, name);
        File.WriteAllBytes(path, s.ToArray());
        return path;
    }

    private static string Parameters(string parameters)
    {
        // Turns "Name=Value;Name=Value" into Parameter elements. Empty entries are dropped, so an
        // empty string gives an empty Parameters element.
        var items = parameters.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split('='))
            .Select(p => "<Parameter Name=\"" + p[0] + "\" Value=\"" + p[1] + "\" />");
        return "<Parameters>" + string.Concat(items) + "</Parameters>";
    }

    /// <summary>
    /// サウンドセットの中身（XML）からプロジェクトとサウンドセットを書き、プロジェクトのパスを返します。
    /// </summary>
    private string WriteProject(string soundSetItems)
    {
        // The sound set lives in Test.fsst, which the project references by a path relative to
        // _dir.
        File.WriteAllText(Path.Combine(_dir, "Test.fsst"),
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><SoundSetFile><Body><SoundSet>" + soundSetItems + "</SoundSet></Body></SoundSetFile>");
        var project = Path.Combine(_dir, "Test.fspj");
        File.WriteAllText(project,
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><SoundProjectFile><Body><SoundProject><SoundSet Name=\"Test\">" +
            Parameters("FilePath=Test.fsst") + "</SoundSet></SoundProject></Body></SoundProjectFile>");
        return project;
    }

    private static string WaveSoundSet(string attributes, string sounds)
    {
        return "<WaveSoundSet Name=\"WSDSET\">" + Parameters(attributes) + sounds + "</WaveSoundSet>";
    }

    private static string WaveSound(string name, string parameters)
    {
        return "<WaveSound Name=\"" + name + "\">" + Parameters(parameters) + "</WaveSound>";
    }

    private bool Run(out string output, out string error, params string[] args)
    {
        // Every run exports into this test's own directory.
        return ExporterConsole.Run(new[] { "-o", _dir }.Concat(args).ToArray(), out output, out error);
    }

    /// <summary>
    /// 書き出した WAV のヘッダーを確かめ、チャンネル数、サンプリングレート、サンプル列を返します。
    /// </summary>
    private static short[] ReadWav(string path, out int channels, out int rate)
    {
        var bytes = File.ReadAllBytes(path);
        var r = new BinaryReader(new MemoryStream(bytes));
        Assert.Equal("RIFF", Encoding.ASCII.GetString(r.ReadBytes(4)));
        // Requires the exporter's exact 44-byte layout: a RIFF size of file length minus 8, a
        // 16-byte PCM fmt chunk, 16 bits, and a data chunk that runs to the end of the file.
        Assert.Equal(bytes.Length - 8, r.ReadInt32());
        Assert.Equal("WAVEfmt ", Encoding.ASCII.GetString(r.ReadBytes(8)));
        Assert.Equal(16, r.ReadInt32());
        Assert.Equal(1, r.ReadInt16());
        channels = r.ReadInt16();
        rate = r.ReadInt32();
        Assert.Equal(rate * channels * 2, r.ReadInt32());
        Assert.Equal(channels * 2, r.ReadInt16());
        Assert.Equal(16, r.ReadInt16());
        Assert.Equal("data", Encoding.ASCII.GetString(r.ReadBytes(4)));
        Assert.Equal(bytes.Length - 44, r.ReadInt32());
        // Samples stay interleaved, with left at even indices and right at odd ones.
        return Enumerable.Range(0, (bytes.Length - 44) / 2).Select(i => BitConverter.ToInt16(bytes, 44 + i * 2)).ToArray();
    }

    [Fact]
    public void WaveSoundIsRenderedToStereo32kHzUntilItsDataEnds()
    {
        var wave = WriteWav("ramp.wav", 32000, 0, 0, Ramp(1000, 20));
        var project = WriteProject(WaveSoundSet("", WaveSound("WSD_Ramp", "FilePath=ramp.wav;Volume=127")));

        string output, error;
        Assert.True(Run(out output, out error, project), error);

        var path = Path.Combine(_dir, "WSD_Ramp.wav");
        // Without -s, the exporter prints the path of each file it writes.
        Assert.Equal(path, output.Trim());
        int channels, rate;
        var samples = ReadWav(path, out channels, out rate);
        Assert.Equal(2, channels);
        Assert.Equal(32000, rate);
        // 1000 source frames round up to 11 blocks of 96, which is 1056 frames with two samples
        // each.
        Assert.Equal(11 * 96 * 2, samples.Length);
        for (var i = 0; i < samples.Length / 2; i++)
        {
            // Volume 127 passes samples through unchanged on both sides, and frames past the data
            // are silent.
            var expected = i < 1000 ? i * 20 : 0;
            Assert.Equal(expected, samples[i * 2]);
            Assert.Equal(expected, samples[i * 2 + 1]);
        }
    }

    [Fact]
    public void StreamSoundMixesItsTracksAndLeavesOutMutedAndDisabledOnes()
    {
        WriteWav("mono.wav", 32000, 0, 0, Ramp(500, 10));
        // The AIFF's left channel is a constant 3000 and its right channel a falling ramp.
        WriteAiffStereo("stereo.aif", Enumerable.Repeat((short)3000, 500).ToArray(), Ramp(500, -5));
        WriteWav("loud.wav", 32000, 0, 0, Enumerable.Repeat((short)9999, 500).ToArray());
        var track = "<StreamSoundTrack>{0}</StreamSoundTrack>";
        // The muted and the disabled track both play 9999, so any leak of either would break the
        // sums below.
        var project = WriteProject(
            "<StreamSound Name=\"STRM\">" + Parameters("Volume=127;PanCurve=SQRT_0dB_CLAMP") +
            string.Format(track, Parameters("FilePath=mono.wav")) +
            string.Format(track, Parameters("FilePath=stereo.aif")) +
            string.Format(track, Parameters("FilePath=loud.wav;PreviewMute=true")) +
            string.Format(track, Parameters("FilePath=loud.wav;IsEnabled=false")) +
            "</StreamSound>");

        string output, error;
        Assert.True(Run(out output, out error, project), error);

        int channels, rate;
        var samples = ReadWav(Path.Combine(_dir, "STRM.wav"), out channels, out rate);
        Assert.Equal(2, channels);
        // 500 frames round up to 6 blocks of 96.
        Assert.Equal(6 * 96 * 2, samples.Length);
        for (var i = 0; i < samples.Length / 2; i++)
        {
            // Left is the mono ramp plus 3000, and right is the mono ramp plus the falling ramp.
            // For example, frame 100 gives 1000 + 3000 = 4000 on the left and 1000 - 500 = 500 on
            // the right.
            Assert.Equal(i < 500 ? i * 10 + 3000 : 0, samples[i * 2]);
            Assert.Equal(i < 500 ? i * 10 - i * 5 : 0, samples[i * 2 + 1]);
        }
    }

    [Fact]
    public void MonauralSumsLeftAndRightWithClamp()
    {
        WriteWav("ramp.wav", 32000, 0, 0, Ramp(1000, 30));
        var project = WriteProject(WaveSoundSet("", WaveSound("WSD_Ramp", "FilePath=ramp.wav;Volume=127")));

        string output, error;
        // -m asks for a single output channel.
        Assert.True(Run(out output, out error, "-m", project), error);

        int channels, rate;
        var samples = ReadWav(Path.Combine(_dir, "WSD_Ramp.wav"), out channels, out rate);
        Assert.Equal(1, channels);
        Assert.Equal(11 * 96, samples.Length);
        // Frame 10 has 300 on each side, which sums to 600.
        Assert.Equal(600, samples[10]);
        // Frame 999 has 29970 on each side; the sum of 59940 exceeds the 16-bit range and clamps
        // to 32767.
        Assert.Equal(32767, samples[999]);
    }

    [Theory]
    [InlineData(false, 32000)]
    [InlineData(true, 48000)]
    public void Rate48kHzNeedsTheEnableFileBesideTheExe(bool enableFile, int expectedRate)
    {
        // The flag file must sit in the directory of the assembly that holds FormsApplicationCafe.
        // It is deleted in finally, and File.Delete does not throw when the file is absent.
        var flagPath = Path.Combine(
            Path.GetDirectoryName(typeof(FormsApplicationCafe).Assembly.Location), "LORVELIN_SoundMaker_enable_48kHz");
        WriteWav("ramp.wav", 32000, 0, 0, Ramp(1000, 20));
        var project = WriteProject(WaveSoundSet("", WaveSound("WSD_Ramp", "FilePath=ramp.wav")));

        string output, error;
        bool result;
        if (enableFile)
        {
            File.WriteAllText(flagPath, string.Empty);
        }
        try
        {
            // -r 48 asks for 48 kHz; without the flag file the export still succeeds, but at 32000
            // Hz.
            result = Run(out output, out error, "-r", "48", project);
        }
        finally
        {
            File.Delete(flagPath);
        }

        Assert.True(result, error);
        int channels, rate;
        var samples = ReadWav(Path.Combine(_dir, "WSD_Ramp.wav"), out channels, out rate);
        Assert.Equal(expectedRate, rate);
        // Resampling 1000 frames gives 1500 at 48 kHz or 1000 at 32 kHz. The upper bound allows
        // three 3 ms blocks on top: 432 frames at 48 kHz, or 288 at 32 kHz.
        var sourceFrames = 1000 * expectedRate / 32000;
        Assert.InRange(samples.Length / 2, sourceFrames, sourceFrames + 3 * expectedRate * 3 / 1000);
    }

    [Fact]
    public void LoopingWaveRunsUntilTheTimeLimit()
    {
        var source = Ramp(1000, 20);
        // The loop covers frames 400 to 799, and the smpl end is stored as 799.
        WriteWav("loop.wav", 32000, 400, 800, source);
        var project = WriteProject(WaveSoundSet("", WaveSound("WSD_Loop", "FilePath=loop.wav")));

        string output, error;
        // -t 1 limits rendering to one second.
        Assert.True(Run(out output, out error, "-t", "1", project), error);

        int channels, rate;
        var samples = ReadWav(Path.Combine(_dir, "WSD_Loop.wav"), out channels, out rate);
        var frames = samples.Length / 2;
        // 32000 frames round up to 334 blocks, which is 32064 frames.
        Assert.Equal(334 * 96, frames);
        Assert.Equal(source[799], samples[799 * 2]);
        // The frame after 799 wraps back to 400.
        Assert.Equal(source[400], samples[800 * 2]);
        // For frame 30000, (30000 - 800) % 400 = 0, so it plays source frame 400 again.
        Assert.Equal(source[400 + (30000 - 800) % 400], samples[30000 * 2]);
        // The last block is silent while the one before still plays; the looped frames never
        // include frame 0, whose value is 0.
        Assert.NotEqual(0, samples[(frames - 97) * 2]);
        Assert.All(samples.Skip((frames - 96) * 2), s => Assert.Equal(0, s));
    }

    [Fact]
    public void DisabledSoundsGiveNoFileAndAMissingWaveIsReported()
    {
        WriteWav("ramp.wav", 32000, 0, 0, Ramp(100, 20));
        // One sound is disabled by its own flag, one by its set's flag, and one stream sound is
        // disabled; only WSD_On is enabled.
        var project = WriteProject(
            WaveSoundSet("", WaveSound("WSD_Off", "FilePath=ramp.wav;IsEnabled=false")) +
            WaveSoundSet("IsEnabled=false", WaveSound("WSD_InOffSet", "FilePath=ramp.wav")) +
            "<StreamSound Name=\"STRM_Off\">" + Parameters("IsEnabled=false") +
            "<StreamSoundTrack>" + Parameters("FilePath=ramp.wav") + "</StreamSoundTrack></StreamSound>" +
            WaveSoundSet("", WaveSound("WSD_On", "FilePath=ramp.wav")));

        string output, error;
        Assert.True(Run(out output, out error, "-s", project), error);
        // With -s, nothing is printed, even for the file that is written.
        Assert.Equal(string.Empty, output);
        // Only WSD_On.wav is exported; the source ramp.wav is filtered out of the listing.
        Assert.Equal(new[] { "WSD_On.wav" }, Directory.GetFiles(_dir, "*.wav").Select(Path.GetFileName).Where(n => n != "ramp.wav"));

        var missing = Path.Combine(_dir, "missing.wav");
        project = WriteProject(WaveSoundSet("", WaveSound("WSD_Missing", "FilePath=missing.wav")));
        Assert.False(Run(out output, out error, project));
        // The message quotes the full resolved path of the missing wave.
        Assert.Contains("File not found: \"" + missing + "\"", error);
    }

    [Fact]
    public void ReloadKeepsTheLoopSettingsOfAWaveAndDropsABankThatNoLongerReads()
    {
        var wave = WriteWav("stereo.wav", 32000, 400, 800, Ramp(1000, 20), Ramp(1000, -20));
        // Loads the 2-channel WAV that carries a smpl loop; IsLoop still reads false.
        var info = WaveFileManagerCafe.Instance.LoadFile(wave, false, null, null);
        Assert.False(info.IsLoop);

        // 2 チャンネルのファイルから 1 チャンネルだけ使う波形情報は 1 チャンネルです。
        Assert.Equal(1, info.ToWaveInfo(1, 1).numChannels);

        // Moving the timestamp a minute ahead makes Reload treat the file as changed.
        File.SetLastWriteTime(wave, DateTime.Now.AddMinutes(1));
        WaveFileManagerCafe.Instance.Reload();
        // After Reload, the same info object still reports IsLoop as false.
        Assert.False(info.IsLoop);

        var bank = Path.Combine(_dir, "Test.fbnk");
        File.WriteAllText(bank, "<BankFile><Body><Bank /></Body></BankFile>");
        Assert.NotNull(BankFileManagerCafe.Instance.LoadFile(bank));
        // A minimal bank loads first. After it is overwritten with truncated XML and its timestamp
        // is moved ahead, Reload drops it and LoadFile returns null.
        File.WriteAllText(bank, "<BankFile>");
        File.SetLastWriteTime(bank, DateTime.Now.AddMinutes(1));
        BankFileManagerCafe.Instance.Reload();
        Assert.Null(BankFileManagerCafe.Instance.LoadFile(bank));
    }
}
