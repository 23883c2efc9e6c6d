using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using BraraTia.SoundFoundation;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Core.Reflection;
using BraraTia.SoundFoundation.Conversion.BraraTiaBinary;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundMaker.Framework;
using BraraTia.SoundMaker.FileFormats;
using BraraTia.SoundMaker.Framework.Projects;
using BraraTia.SoundMaker.Preview;
using BraraTia.SoundRuntime;
using BraraTia.ToolDevelopmentKit;
using BraraTia.WaveExporterCafe;

namespace BraraTia.SoundMaker.Windows.Forms
{
    /// <summary>
    /// Windows.Formsアプリケーションに特化したアプリケーションのクラスです。
    /// </summary>
    public class FormsApplicationCafe : ApplicationBase
    {
        private class Settings
        {
            #region Fields

            /// <summary>
            /// Never null; the setter rejects null so later Count checks and Add calls can rely on
            /// it.
            /// </summary>
            private List<string> filePaths = new List<string>();

            #endregion

            #region Properties

            public List<string> FilePaths
            {
                get { return filePaths; }
                set
                {
                    Ensure.Argument.NotNull(value);

                    filePaths = value;
                }
            }

            public string OutputDirectory { get; set; }

            public int MaxDuration { get; set; }

            public OutputWaveFileRenderType SamplingRate { get; set; }

            public bool IsVerbose { get; set; }

            public bool IsUpdate { get; set; }

            public bool DoesShowHelp { get; set; }

            public bool IsMonaural { get; set; }

            #endregion

            #region Constructors

            public Settings()
            {
                OutputDirectory = string.Empty;
                // Output length in seconds when -t is not given.
                MaxDuration = 30;
                // 32 kHz is the default, and it is also the forced result whenever 48 kHz is not
                // enabled.
                SamplingRate = OutputWaveFileRenderType.k32KHz;
                IsVerbose = true;
                DoesShowHelp = false;
                IsUpdate = false;
                IsMonaural = false;
            }

            #endregion
        }

        /// <summary>
        /// 波形出力用のアプリケーション設定です。
        /// </summary>
        private class AppConfigurationWaveExporter : AppConfiguration
        {
            public AppConfigurationWaveExporter()
                : base("Cafe", "0.0.0.0")
            {
                EnabledAACInternal = true;
            }

            protected override string RootElementName
            {
                get { return string.Empty; }
            }
        }

        #region Fields
        private Settings settings;

        /// <summary>
        /// Tracks whether AIInit has run without a matching AIReset, so that the reset runs at most
        /// once per init.
        /// </summary>
        private bool isWaveOutStartuped = false;
        private bool enabled48kHz;
        #endregion

        #region Constructors

        /// <summary>
        /// <see cref="FormsApplicationCafe"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public FormsApplicationCafe()
            : this(CreateTraits())
        {
            // Set before ComponentConfigurationCafe is initialized and before any service is
            // created, so code reached from those calls sees this instance.
            SoundMaker.Framework.ApplicationBase.Instance = this;

            ComponentConfigurationCafe.Instance.Initialize();

            var assembly = Assembly.GetExecutingAssembly();
            var assemblyDir = Path.GetDirectoryName(assembly.Location);
            var enabled48kHzFilePath = Path.Combine(assemblyDir, "LORVELIN_SoundMaker_enable_48kHz");
            // 48 kHz output is unlocked only by a marker file next to the executing assembly. The
            // file's content is never read.
            enabled48kHz = File.Exists(enabled48kHzFilePath);
        }

        #endregion

        #region Methods - Public, run and exit

        /// <summary>
        /// アプリケーションを実行します。
        /// </summary>
        /// <param name="args">アプリケーションの実行時に渡された引数。</param>
        public bool Run(string[] args)
        {
            try
            {
                // Any exception from parsing, including int.Parse failures, an invalid -r value or
                // a failed CreateDirectory for -o, is reported as an argument error followed by
                // usage.
                settings = ParseArguments(args);
            }
            catch
            {
                WriteErrorLine(SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_Error + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_Arguments);
                Console.WriteLine("--");

                WriteUsage();
                return false;
            }

            // Help takes precedence: no file is exported even if paths were given, and the result
            // is false.
            if (settings.DoesShowHelp)
            {
                WriteUsage();
                return false;
            }

            if (settings.FilePaths.Count == 0)
            {
                WriteErrorLine(SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_Error + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_NotSpecifiedFile);
                Console.WriteLine("--");

                WriteUsage();
                return false;
            }

            // Every path is checked before the sound system starts, so one missing or malformed
            // path aborts the run before anything is written.
            foreach (var path in settings.FilePaths)
            {
                try
                {
                    var fullPath = Path.GetFullPath(path);
                    if (File.Exists(fullPath) == false)
                    {
                        WriteErrorLine(SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_Error + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_NotFoundFile + "\"" + path + "\"");
                        return false;
                    }
                }
                catch
                {
                    // GetFullPath throws on a malformed path, and this is reported the same way as
                    // a missing file.
                    WriteErrorLine(SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_Error + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_NotFoundFile + "\"" + path + "\"");
                    return false;
                }
            }

            try
            {
                InitializeSoundSystem();
                // The output started inside InitializeSoundSystem is reset here, before any sound
                // is rendered. Because the flag is now false, the call in finally does nothing
                // unless initialization threw before this line.
                ShutdownWaveOutput();

                foreach (var path in settings.FilePaths)
                {
                    var fullPath = Path.GetFullPath(path);
                    // Projects are handled in argument order. The first exception stops the loop,
                    // so later projects are not exported.
                    ProjectService.Open(fullPath);

                    // Stream sounds are exported without checking the parent. Wave and sequence
                    // sounds are skipped when they have a disabled parent.
                    foreach (var sound in ProjectService.StreamSounds)
                    {
                        OutputWaveFile(sound);
                    }

                    foreach (var sound in ProjectService.WaveSounds)
                    {
                        if (sound.Parent == null || sound.Parent.IsEnabled)
                            OutputWaveFile(sound);
                    }

                    foreach (var sound in ProjectService.SequenceSounds)
                    {
                        if (sound.Parent == null || sound.Parent.IsEnabled)
                            OutputWaveFile(sound);
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                WriteErrorLine(SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_Error + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_NotFoundFile + "\"" + ex.FileName + "\"");
                WriteErrorLine(SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_ExporterFailed);
                return false;
            }
            catch (Exception ex)
            {
                WriteErrorLine(SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_Error + ex.Message);
                WriteErrorLine(SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_ErrorMessage_ExporterFailed);
                return false;
            }
            finally
            {
                // Runs on success and failure alike, so the sound system is shut down even when a
                // project fails to open or render.
                SoundSystemCafe.ShutdownSoundSystem();
                ShutdownWaveOutput();
                // axQuitを呼ばないと、ファイル参照が多くなりすぎてエラーになる
                Global.AXQuit();
            }

            return true;
        }
        #endregion

        #region Methods - Private, run and exit

        private void InitializeSoundSystem()
        {
            Global.AXInit();
            StartupWaveOutput();
            // AXInit and the wave output must already be started when the sound system is
            // initialized; finally undoes them in reverse order.
            SoundSystemCafe.InitSoundSystem(3, 4);
        }

        /// <summary>
        /// WaveOutputを初期化します。
        /// </summary>
        public void StartupWaveOutput()
        {
            // Resets any running output first, so AIInit is never called twice without an AIReset
            // in between.
            ShutdownWaveOutput();

            // ステレオ出力
            uint outMode = 0;

            Global.AIInit(outMode);

            isWaveOutStartuped = true;
        }

        /// <summary>
        /// WaveOutputを終了します。
        /// </summary>
        public void ShutdownWaveOutput()
        {
            if (!isWaveOutStartuped)
                return;

            Global.AIReset();

            isWaveOutStartuped = false;
        }

        private void OutputWaveFile(Sound sound)
        {
            // Disabled sounds produce no file and no output line.
            if (!sound.IsEnabled)
                return;

            sound.UpdateWaveFile();

            var preview = PreviewPlayerCafe.CreatePreviewSound(sound, settings.SamplingRate);
            var path = Path.Combine(settings.OutputDirectory, sound.Name);
            path = path + ".wav";
            // The output path is printed only in verbose mode.
            WriteLine(path);

            preview.OutputWaveFile(path, settings.MaxDuration, settings.IsMonaural);
            // The cache is cleared after every sound, so the wave data from one export is not kept
            // for the next.
            WaveFileManagerCafe.Instance.ClearWaveFileCache();
        }

        /// <summary>
        /// 実行された引数を解析します。
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private Settings ParseArguments(string[] args)
        {
            Ensure.Argument.NotNull(args);

            var parser = new CommandLineParser();
            parser.AddRule("--help");
            parser.AddRule("--silent");
            parser.AddRule("--monaural");
            parser.AddRule("--samplingrate", 1, 1);
            parser.AddRule("-h");
            parser.AddRule("-s");
            parser.AddRule("-m");
            parser.AddRule("-r", 1, 1);
            parser.AddRule("-o", 1, 1);
            parser.AddRule("-t", 1, 1);

            var parserRes = parser.Parse(args);
            // TooMuchOptionParameters is accepted. The extra parameter bound to an option is
            // treated as a file path below.
            switch (parserRes.Kind)
            {
                case CommandLineParser.Result.Kinds.TooLittleOptionParameters:
                    throw new Exception();

                case CommandLineParser.Result.Kinds.InvalidOption:
                    throw new Exception();

                case CommandLineParser.Result.Kinds.TooMuchOptionParameters:
                default:
                    var settings = new Settings();
                    var values = parser.GetValues();
                    settings.FilePaths = new List<string>(values);

                    if (parser.ContainsOption("-o"))
                    {
                        // The directory is created during parsing, before any path is checked, so
                        // it exists even if the run fails later.
                        settings.OutputDirectory = parser.GetOptionValue("-o");
                        if (Directory.Exists(settings.OutputDirectory) == false)
                            Directory.CreateDirectory(settings.OutputDirectory);
                    }

                    if (parser.ContainsOption("-h"))
                    {
                        settings.DoesShowHelp = true;

                        // A flag option may have taken the next argument. If so, that argument is
                        // put back as a file path; for example, "-s a.fspj" still exports a.fspj.
                        var value = parser.GetOptionValue("-h");
                        if (value != null && value != string.Empty)
                            settings.FilePaths.Add(value);
                    }

                    if (parser.ContainsOption("--help"))
                    {
                        settings.DoesShowHelp = true;

                        var value = parser.GetOptionValue("--help");
                        if (value != null && value != string.Empty)
                            settings.FilePaths.Add(value);
                    }

                    // Example: "-t 10 a.fspj" gives the values ["10", "a.fspj"], a duration of 10
                    // seconds, and a.fspj added as a path. Values that are not numeric, zero or
                    // negative make parsing fail.
                    if (parser.ContainsOption("-t"))
                    {
                        var optionValues = parser.GetOptionValues("-t");

                        if (optionValues.Length == 0)
                            throw new Exception();

                        if (optionValues.Length > 1)
                        {
                            var value = optionValues[1];
                            if (value != null && value != string.Empty)
                                settings.FilePaths.Add(value);
                        }

                        settings.MaxDuration = int.Parse(optionValues[0]);
                        if (settings.MaxDuration <= 0)
                            throw new Exception();
                    }

                    if (parser.ContainsOption("-r"))
                    {
                        var optionValues = parser.GetOptionValues("-r");
                        settings.SamplingRate = GetSamplingRate(optionValues, settings);
                    }

                    // This is checked after -r, so when both options are given, --samplingrate
                    // decides the rate.
                    if (parser.ContainsOption("--samplingrate"))
                    {
                        var optionValues = parser.GetOptionValues("--samplingrate");
                        settings.SamplingRate = GetSamplingRate(optionValues, settings);
                    }

                    if (parser.ContainsOption("-s"))
                    {
                        settings.IsVerbose = false;

                        var value = parser.GetOptionValue("-s");
                        if (value != null && value != string.Empty)
                            settings.FilePaths.Add(value);
                    }

                    if (parser.ContainsOption("--silent"))
                    {
                        settings.IsVerbose = false;

                        var value = parser.GetOptionValue("--silent");
                        if (value != null && value != string.Empty)
                            settings.FilePaths.Add(value);
                    }

                    if (parser.ContainsOption("-m"))
                    {
                        settings.IsMonaural = true;

                        var value =parser.GetOptionValue("-m");
                        if (value != null && value != string.Empty)
                            settings.FilePaths.Add(value);
                    }

                    if (parser.ContainsOption("--monaural"))
                    {
                        settings.IsMonaural = true;

                        var value =parser.GetOptionValue("--monaural");
                        if (value != null && value != string.Empty)
                            settings.FilePaths.Add(value);
                    }

                    return settings;
            }
        }

        private OutputWaveFileRenderType GetSamplingRate(string[] options, Settings target)
        {
            // The second value, if present, is the next argument that the parser bound to this
            // option, and it is kept as a file path.
            if (options.Length == 0)
                throw new Exception();

            // ファイルパスの値を取得します。
            if (options.Length > 1)
            {
                var value = options[1];
                if (value != null && value != string.Empty)
                    target.FilePaths.Add(value);
            }

            // This must parse as an integer even when the rate is then forced to 32 kHz.
            var samplingRateKHz = int.Parse(options[0]);

            // LORVELIN_SoundMaker_enable_48kHzファイルが実行ファイルのフォルダに存在しない場合、強制的に32kHzで書き出す
            if (samplingRateKHz == 32 || enabled48kHz == false)
                return OutputWaveFileRenderType.k32KHz;
            else if (samplingRateKHz == 48)
                return OutputWaveFileRenderType.k48KHz;
            else
                throw new Exception();
        }

        private void WriteLine(string text)
        {
            // Silent mode suppresses only standard output; errors always go to standard error.
            if (settings.IsVerbose == false)
                return;

            Console.WriteLine(text);
        }

        private void WriteErrorLine(string text)
        {
            Console.Error.WriteLine(text);
        }

        private void WriteUsage()
        {
            var programTitle = AssemblyEx.GetTitle(Assembly.GetEntryAssembly());
            // The usage text shows the full version, while documents written by this tool get a
            // three-part version.
            var programVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            var programCopyright = AssemblyEx.GetCopyright(Assembly.GetEntryAssembly());
            var processName = Path.GetFileName(Application.ExecutablePath);

            // Usage.
            Console.WriteLine(programTitle + " " + "Ver." + programVersion);
            Console.WriteLine(programCopyright);
            Console.WriteLine();
            Console.WriteLine(SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_UsageMessage_Usage);
            Console.WriteLine("  " + processName + " " + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_UsageMessage_Arguments);
            Console.WriteLine();
            Console.WriteLine(SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_UsageMessage_Options);
            Console.WriteLine("  -h, --help\t\t\t\t" + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_UsageMessage_Option_h);
            Console.WriteLine("  -s, --silent\t\t\t\t" + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_UsageMessage_Option_s);
            Console.WriteLine("  -m, --monaural\t\t\t" + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_UsageMessage_Option_m);

            // LORVELIN_SoundMaker_enable_48kHzファイルが実行ファイルのフォルダに存在しない場合、48kHzが選択できる旨を表記しない
            if (enabled48kHz)
                Console.WriteLine("  -r [32|48], --samplingrate [32|48]\t" + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_UsageMessage_Option_r);

            Console.WriteLine("  -o <" + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_UsageMessage_OutputFolder + ">\t\t\t" + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_UsageMessage_Option_o);
            Console.WriteLine("  -t <" + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_UsageMessage_OutputSeconds + ">\t\t\t" + SoundProjectWaveExporterCafe.Resources.MessageResource.CommandLine_UsageMessage_Option_t);
        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// アプリケーションのトレイトを指定して<see cref="FormsApplicationCafe"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="traits">アプリケーションのトレイト。</param>
        protected FormsApplicationCafe(IApplicationTraits traits)
            : base(traits)
        {
        }

        /// <summary>
        /// アプリケーションのトレイトを作成します。
        /// </summary>
        /// <returns>アプリケーションのトレイト。</returns>
        private static IApplicationTraits CreateTraits()
        {
            var traits = new ApplicationTraits();

            traits.IntermediateOutputTraits = CreateIntermediateOutputTraits();

            // The converter executables are looked up next to the entry assembly, while the 48 kHz
            // marker is looked up next to the executing assembly.
            var processPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            var sequenceSoundTextConverter = new SequenceSoundTextConverter(Path.Combine(processPath, "LORVELIN_SequenceConverter.exe"));
            var smfConverter = new SmfConverter(Path.Combine(processPath, "LORVELIN_SmfConverter.exe"));

            traits.ConversionTraits = new SoundProjectConversionTraits(false)
            {
                IntermediateOutputTraits = traits.IntermediateOutputTraits,

                SequenceSoundTextConverterPath = sequenceSoundTextConverter.ConverterExePath,
                SmfConverterPath = smfConverter.ConverterExePath,

                SequenceSoundTextConverter = sequenceSoundTextConverter,
                SmfConverter = smfConverter,

                SequenceSoundBinaryReader = new SequenceSoundBinaryReader()
            };

            return traits;
        }

        /// <summary>
        /// 指定された型のサービスを取得します。
        /// </summary>
        /// <param name="serviceType">サービスの型。</param>
        /// <returns>サービスのインスタンス。</returns>
        protected override object CreateService(Type serviceType)
        {
            if (serviceType == typeof(DocumentService))
            {
                return new DocumentService(CreateCafeDocumentServiceTraits());
            }

            if (serviceType == typeof(SoundProjectService))
            {
                // Each service gets a fresh set of intermediate output traits. All sets come from
                // one method, so names and extensions must be changed there.
                return new SoundProjectService(DocumentService, CreateIntermediateOutputTraits());
            }
            if (serviceType == typeof(BankService))
            {
                // A request for BankService is answered with a BankServiceManager.
                return new BankServiceManager(DocumentService, CreateIntermediateOutputTraits());
            }

            return base.CreateService(serviceType);
        }

        /// <summary>
        /// アプリケーションの設定を作成します。
        /// </summary>
        /// <returns>アプリケーションの設定。</returns>
        protected override AppConfiguration CreateAppConfiguration()
        {
            return new AppConfigurationWaveExporter();
        }

        /// <summary>
        /// プロジェクトの設定を作成します。
        /// </summary>
        /// <returns>プロジェクトの設定。</returns>
        protected override SoundProjectConfiguration CreateProjectConfiguration()
        {
            return null;
        }

        /// <summary>
        /// プリセットリストカラムの設定を作成します。
        /// </summary>
        /// <returns>プリセットリストカラムの設定。</returns>
        protected override PresetListColumnsConfiguration CreatePresetListColumnsConfiguration()
        {
            return null;
        }

        /// <summary>
        /// ブックマークの設定を作成します。
        /// </summary>
        /// <returns>ブックマークの設定。</returns>
        protected override BookmarkConfiguration CreateBookmarkConfiguration()
        {
            return null;
        }

        /// <summary>
        /// ドキュメントサービスのトレイトを作成します。
        /// </summary>
        /// <returns>ドキュメントサービスのトレイト。</returns>
        protected override IDocumentServiceTraits CreateDocumentServiceTraits()
        {
            return new DocumentServiceTraits();
        }

        /// <summary>
        /// ドキュメントインポートサービスのトレイトを作成します。
        /// </summary>
        /// <returns>ドキュメントインポートサービスのトレイト。</returns>
        protected override DocumentImportServiceTraits CreateDocumentImportServiceTraits()
        {
            return new DocumentImportServiceTraits();
        }

        /// <summary>
        /// Intentionally empty. The work of this tool is done by Run(string[]), which returns a
        /// result that the caller checks.
        /// </summary>
        protected override void RunApplication(string[] args)
        {
        }

        protected override bool ExitApplication()
        {
            return true;
        }
        #endregion

        #region Methods - Private

        /// <summary>
        /// 中間出力関連のトレイトを作成します。
        /// </summary>
        /// <returns>中間出力関連のトレイト。</returns>
        private static SoundIntermediateOutputTraits CreateIntermediateOutputTraits()
        {
            // The document type names and extensions must match those of the project files being
            // opened, because all services and the conversion traits take them from here.
            return new SoundIntermediateOutputTraits()
            {
                SoundProjectDocumentTypeName = "LORVELIN SoundProject Document 1.4.0.0",
                SoundSetDocumentTypeName = "LORVELIN SoundSet Document 1.3.0.0",
                BankDocumentTypeName = "LORVELIN Bank Document 1.0.0.0",

                SoundProjectFileExtension = "fspj",
                SoundSetFileExtension = "fsst",
                BankFileExtension = "fbnk",
                TextSequenceSoundFileExtension = "fseq",
                BankIncludeFileExtension = "finl",
                SoundIDCppHeaderFileExtension = "fsid"
            };
        }

        /// <summary>
        /// ドキュメントサービスのトレイトを作成します。
        /// </summary>
        /// <returns>ドキュメントサービスのトレイト。</returns>
        private IDocumentServiceTraits CreateCafeDocumentServiceTraits()
        {
            var programTitle = AssemblyEx.GetTitle(Assembly.GetEntryAssembly());
            // Only three version parts are written, so builds that differ only in the fourth part
            // produce identical document headers.
            var programVersion = Assembly.GetEntryAssembly().GetName().Version.ToString(3);

            var traits = new DocumentServiceTraits();

            // ドキュメントの生成
            traits.DocumentFactorys.Add(new SoundProjectDocumentFactoryCafe());
            // Readers and writers are registered per document type: project, sound set and bank. A
            // type added to one list needs entries in the other two.
            traits.DocumentFactorys.Add(new SoundSetDocumentFactoryCafe());
            traits.DocumentFactorys.Add(new BankDocumentFactoryCafe());

            // ドキュメントの読み込み
            traits.DocumentReaders.Add(new SoundProjectDocumentReaderCafe());
            // The sound set reader is the only one that takes a component factory, used when it
            // builds the sound set components it reads.
            traits.DocumentReaders.Add(new SoundSetDocumentReaderCafe(new SoundSetComponentFactoryCafe()));
            traits.DocumentReaders.Add(new BankDocumentReaderCafe());

            // ドキュメントの書き込み
            traits.DocumentWriters.Add(new SoundProjectDocumentWriterCafe()
            {
                ProductName = programTitle,
                ProductVersion = programVersion
            });
            traits.DocumentWriters.Add(new SoundSetDocumentWriterCafe()
            {
                ProductName = programTitle,
                ProductVersion = programVersion
            });
            traits.DocumentWriters.Add(new BankDocumentWriterCafe()
            {
                ProductName = programTitle,
                ProductVersion = programVersion
            });

            return traits;
        }

        #endregion
    }
}
