/*
 * Tests how project (.fspj), sound set (.fsst) and bank documents are loaded through the project
 * service of ApplicationBase.Instance, which is read after a FormsApplicationCafe has been
 * constructed. Each test instance makes its own temporary folder in the constructor and deletes it
 * recursively in Dispose. The helpers write small XML documents there: Write adds the XML
 * declaration, Parameters turns name/value pairs into Parameter elements, WriteProject lists sound
 * sets by file path, and WriteSoundSet wraps items in a sound set. Two tests use the example
 * project, found by walking up from the base directory. The others check error messages, bank
 * slots and resolving bank names across files.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundMaker.Framework;
using BraraTia.SoundMaker.Preview;
using BraraTia.SoundMaker.Windows.Forms;
using Xunit;

/// <summary>
/// プロジェクト、サウンドセット、バンクのドキュメントの読み込みとバンクスロットのテストです。
/// </summary>
[Collection("Global")]
public class DocumentsTests : IDisposable
{
    /// <summary>
    /// The Guid in "N" format is 32 hex digits without hyphens, so each test instance gets a folder
    /// of its own.
    /// </summary>
    private readonly string _tempDirectory = Path.Combine(Path.GetTempPath(), "DocumentsTests_" + Guid.NewGuid().ToString("N"));

    public DocumentsTests()
    {
        Directory.CreateDirectory(_tempDirectory);
    }

    public void Dispose()
    {
        // The recursive delete also removes every file the helpers wrote.
        Directory.Delete(_tempDirectory, true);
    }

    private static string ExampleProjectPath
    {
        get
        {
            var directory = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(directory, "examples", "Project", "Example.fspj")))
            {
                // TrimEnd drops a trailing separator so that GetDirectoryName returns the parent.
                // For example, ".../bin/Debug/" would give ".../bin/Debug" untrimmed, but
                // ".../bin" after trimming.
                directory = Path.GetDirectoryName(directory.TrimEnd(Path.DirectorySeparatorChar));
            }
            return Path.Combine(directory, "examples", "Project", "Example.fspj");
        }
    }

    /// <summary>
    /// FormsApplicationCafe が作るサービスでプロジェクトを開きます。
    /// </summary>
    private static SoundProjectService OpenProject(string path)
    {
        // The entry assembly is set up before the application object is built. The new
        // FormsApplicationCafe is not kept, and the service is read from ApplicationBase.Instance
        // afterwards.
        ExporterConsole.EnsureEntryAssembly();
        new FormsApplicationCafe();
        var service = ApplicationBase.Instance.ProjectService;
        service.Open(path);
        return service;
    }

    private string Write(string name, string text)
    {
        var path = Path.Combine(_tempDirectory, name);
        File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + text);
        return path;
    }

    private static string Parameters(params string[] nameValues)
    {
        // Values are taken in pairs, and an odd last element is dropped because Length / 2
        // truncates. ("FilePath", "a.fbnk", "IsEnabled", "false") gives two Parameter elements.
        var items = Enumerable.Range(0, nameValues.Length / 2)
            .Select(i => "<Parameter Name=\"" + nameValues[2 * i] + "\" Value=\"" + nameValues[2 * i + 1] + "\" />");
        return "<Parameters>" + string.Concat(items) + "</Parameters>";
    }

    private string WriteProject(params string[] soundSetFiles)
    {
        // Each sound set is named after its file, and FilePath is relative. The assertions below
        // show that it is resolved against the project's folder.
        var items = soundSetFiles.Select(file => "<SoundSet Name=\"" + file + "\">" + Parameters("FilePath", file) + "</SoundSet>");
        return Write("Test.fspj", "<SoundProjectFile><Body><SoundProject>" + string.Concat(items) + "</SoundProject></Body></SoundProjectFile>");
    }

    private void WriteSoundSet(string name, string items)
    {
        Write(name, "<SoundSetFile><Body><SoundSet>" + items + "</SoundSet></Body></SoundSetFile>");
    }

    [Fact]
    public void ExampleProjectListsItsSounds()
    {
        var path = ExampleProjectPath;
        var directory = Path.GetDirectoryName(path);
        var service = OpenProject(path);

        var streams = service.StreamSounds.ToArray();
        Assert.Equal(new[] { "STRM_Single", "STRM_TwoTracks" }, streams.Select(sound => sound.Name));
        var tracks = streams[1].Children.Cast<StreamSoundTrack>().ToArray();
        Assert.Equal(2, tracks.Length);
        Assert.All(tracks, track => Assert.Same(streams[1], track.Parent));
        Assert.Equal(Path.Combine(directory, "wave", "strm_b.wav"), tracks[1].FilePath);
        Assert.Equal(90, tracks[1].Volume);
        Assert.Equal(110, streams[1].Volume);
        Assert.Equal(1.0f, streams[1].Pitch);

        // Channel counts are checked only after UpdateWaveFile has read the wave files: the first
        // track is mono and the second is stereo.
        streams[1].UpdateWaveFile();
        Assert.Equal(new[] { 1, 2 }, tracks.Select(track => track.ChannelCount));

        var waves = service.WaveSounds.ToArray();
        Assert.Equal(new[] { "WSD_Short", "WSD_Loop" }, waves.Select(sound => sound.Name));
        Assert.All(waves, sound => Assert.Equal("WSDSET_Example", sound.Parent.Name));
        Assert.All(waves, sound => Assert.True(sound.IsEnabled && sound.Parent.IsEnabled));
        Assert.Equal(80, waves[1].Volume);

        var sequences = service.SequenceSounds.ToArray();
        Assert.Equal(new[] { "SEQ_Text", "SEQ_Smf" }, sequences.Select(sound => sound.Name));
        Assert.Equal(new[] { SequenceSoundFileType.Text, SequenceSoundFileType.Smf }, sequences.Select(sound => sound.FileType).ToArray());
        Assert.Equal(Path.Combine(directory, "seq", "smf.mid"), sequences[1].FilePath);

        // Assert.Single requires exactly one component named BANK_Example, and IsType returns it
        // as a SoundSetBank.
        var bank = Assert.IsType<SoundSetBank>(Assert.Single(service.ComponentDictionary["BANK_Example"]));
        Assert.Equal(Path.Combine(directory, "Example.fbnk"), bank.FilePath);
        Assert.Same(bank, sequences[0].SoundSetBanks[0]);
        // A sequence sound has four bank slots, and slots with no reference are null.
        Assert.Equal(new SoundSetBank[] { bank, null, null, null }, sequences[1].SoundSetBanks);
        // The grandparent of a sequence sound is the folder-like item named "Sounds" in the
        // example project.
        Assert.Equal("Sounds", sequences[0].Parent.Parent.Name);
    }

    [Fact]
    public void BankSlotAttachesTheExampleBankAndFindsInstrumentsByProgramNo()
    {
        var service = OpenProject(ExampleProjectPath);
        var bank = (SoundSetBank)service.ComponentDictionary["BANK_Example"][0];
        // The test uses the first slot of a new PreviewBankManagerCafe.
        var slot = new PreviewBankManagerCafe().Items[0];
        var changed = 0;
        slot.ItemChanged += (sender, e) => changed++;

        slot.Item = bank;
        Assert.True(slot.IsEnabled);
        // Assigning a bank raises ItemChanged once, and Reset raises it again, so the count goes
        // from 1 to 2.
        Assert.Equal(1, changed);
        Assert.Equal("INST_Sine", slot.GetInstrument(0).Name);
        Assert.Equal("INST_Split", slot.GetInstrument(1).Name);
        // The example bank has instruments only for program numbers 0 and 1, so program 2 gives
        // null.
        Assert.Null(slot.GetInstrument(2));

        slot.Reset();
        Assert.False(slot.IsEnabled);
        Assert.Equal(2, changed);
        Assert.Null(slot.GetInstrument(0));

        // バンクファイルが開けないバンクは取り付けない
        slot.Item = new SoundSetBank { FilePath = Path.Combine(_tempDirectory, "missing.fbnk") };
        Assert.False(slot.IsEnabled);
    }

    [Fact]
    public void BrokenDocumentsFailWithTheFileAndTheReason()
    {
        var project = WriteProject("Missing.fsst");
        // The project names a sound set file that does not exist. The exception carries the full
        // path, resolved against the project's folder.
        var missing = Assert.Throws<FileNotFoundException>(() => OpenProject(project));
        Assert.Equal(Path.Combine(_tempDirectory, "Missing.fsst"), missing.FileName);

        // The file is cut off mid-document. The error message begins with the file's path,
        // followed by the XML reader's error.
        Write("Broken.fsst", "<SoundSetFile><Body>");
        project = WriteProject("Broken.fsst");
        var broken = Assert.Throws<InvalidDataException>(() => OpenProject(project));
        Assert.StartsWith(Path.Combine(_tempDirectory, "Broken.fsst") + ": There is an error in XML document", broken.Message);

        // A well-formed document with the wrong root element is also reported as
        // InvalidDataException.
        Write("Wrong.fsst", "<BankFile />");
        project = WriteProject("Wrong.fsst");
        Assert.Contains("<BankFile xmlns=''> was not expected", Assert.Throws<InvalidDataException>(() => OpenProject(project)).Message);

        // A Volume that is not an integer fails, and the message names the parameter, its value,
        // the owning sound and the expected type.
        WriteSoundSet("BadValue.fsst", "<StreamSound Name=\"STRM\">" + Parameters("Volume", "loud") + "</StreamSound>");
        project = WriteProject("BadValue.fsst");
        Assert.Contains("the parameter Volume=\"loud\" of \"STRM\" is not a valid Int32",
            Assert.Throws<InvalidDataException>(() => OpenProject(project)).Message);

        // A sound set entry without a FilePath parameter cannot be loaded.
        project = Write("NoFile.fspj", "<SoundProjectFile><Body><SoundProject><SoundSet Name=\"A\" /></SoundProject></Body></SoundProjectFile>");
        Assert.Contains("FilePath of the sound set \"A\"", Assert.Throws<InvalidDataException>(() => OpenProject(project)).Message);

        // 波形ファイルがないストリームサウンドはそのファイル名を伝える
        WriteSoundSet("NoWave.fsst", "<StreamSound Name=\"STRM\"><StreamSoundTrack>" + Parameters("FilePath", "none.wav") + "</StreamSoundTrack></StreamSound>");
        // Opening succeeds even though the wave file is missing. The missing file is reported only
        // when UpdateWaveFile reads it.
        var sound = OpenProject(WriteProject("NoWave.fsst")).StreamSounds.Single();
        Assert.Equal(Path.Combine(_tempDirectory, "none.wav"), Assert.Throws<FileNotFoundException>(() => sound.UpdateWaveFile()).FileName);
    }

    [Fact]
    public void SoundSetBanksResolveByNameAcrossTheProject()
    {
        // BANK_B is disabled through its IsEnabled parameter, and this is checked below.
        WriteSoundSet("Banks.fsst", "<SoundSetBank Name=\"BANK_A\">" + Parameters("FilePath", "a.fbnk") + "</SoundSetBank>"
            + "<SoundSetBank Name=\"BANK_B\">" + Parameters("FilePath", "b.fbnk", "IsEnabled", "false") + "</SoundSetBank>");
        // Slot 0 names a real bank and slot 1 is left unset. Slot 2 names nothing, and slot 3
        // names a sound set rather than a bank, so only slot 0 resolves.
        WriteSoundSet("Sequences.fsst", "<SequenceSoundSet Name=\"SEQSET\"><SequenceSound Name=\"SEQ\">"
            + Parameters("SoundSetBank0", "BANK_A", "SoundSetBank2", "NOPE", "SoundSetBank3", "SEQSET") + "</SequenceSound></SequenceSoundSet>");
        // Sequences.fsst is listed before Banks.fsst, so the references resolve to banks from a
        // file loaded later.
        var service = OpenProject(WriteProject("Sequences.fsst", "Banks.fsst"));

        var sound = service.SequenceSounds.Single();
        var bankA = service.ComponentDictionary["BANK_A"].Single();
        var bankB = (SoundSetBank)service.ComponentDictionary["BANK_B"].Single();
        Assert.False(bankB.IsEnabled);
        // An unset slot has an empty target name, and the next assertions show that the empty name
        // is not registered as a component.
        Assert.Equal(new[] { "BANK_A", "", "NOPE", "SEQSET" }, sound.SoundSetBankReferences.Select(reference => reference.TargetName));
        Assert.Equal(new[] { bankA, null, null, null }, sound.SoundSetBanks);
        Assert.False(service.ComponentDictionary.Contains(""));

        // パラメータを名前で変えると型つきのプロパティとイベントに現れる
        string key = null;
        object sender = null;
        // The event is raised by the Parameters collection itself, with the changed key.
        sound.Parameters.ParameterValueChanged += (s, e) => { sender = s; key = e.Key; };
        sound.Parameters["SoundSetBank1"] = "BANK_B";
        Assert.Same(sound.Parameters, sender);
        Assert.Equal("SoundSetBank1", key);
        // Setting a parameter by name through the indexer resolves the new bank into the typed
        // slot at once.
        Assert.Same(bankB, sound.SoundSetBanks[1]);
        // Setting the typed property raises the same event with the key "Volume", and the value
        // can be read back through the indexer.
        sound.Volume = 50;
        Assert.Equal("Volume", key);
        Assert.Equal(50, sound.Parameters["Volume"]);
    }
}
