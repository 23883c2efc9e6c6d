/*
 * Previews sound data and can render it offline to a 16-bit PCM .wav file. The abstract base keeps
 * the sound and a renderer type chosen from the requested sampling rate. OutputWaveFile pauses the
 * sound thread and calls the subclass's Prepare and Play. It then steps the sound system one frame
 * at a time, synthesising each frame into a buffer and writing it out, until playback and every
 * voice have stopped or the time limit is reached, and finally patches the RIFF and data sizes.
 * The sequence subclass checks and loads sound-set banks and their waves, and sets up a sequence
 * player whose note-on callback starts a preview channel from the bank each note names; it also
 * keeps local and track variable values that every Prepare sends again. Its wave-reference
 * measurement runs the same frame loop with a callback that only counts notes and starts no
 * channel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.FileFormats;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
using BraraTia.SoundMaker.Preview.Service;
using BraraTia.SoundMaker.Profile;
using BraraTia.SoundRuntime;
using BraraTia.SoundMaker.FileFormats;
using BraraTia.SoundMaker.Framework;
using BraraTia.SoundMaker.Framework.Resources;
using System.Xml.Schema;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// Subclasses must supply Prepare, Play, Pause, Stop and Dispose; Load, MuteChannel and
    /// SetParameter default to doing nothing, and State defaults to Disabled.
    /// </summary>
    public abstract class PreviewSoundCafe : IDisposable
    {
        /// <summary>
        /// Both constructors throw on null before assigning this, and nothing else assigns it, so
        /// it holds the sound given at construction.
        /// </summary>
        private Sound _sound;

        /// <summary>
        /// Set only by the sampling-rate constructor, and only for the two known rates; in every
        /// other case it keeps the enum's default value.
        /// </summary>
        private readonly ChannelCafe.RendererType rendererType;

        /// <summary>
        /// 音再生クラスを初期化します。
        /// </summary>
        /// <param name="sound">
        /// プレビュー対象のサウンドデータを指定します。
        /// </param>
        public PreviewSoundCafe(Sound sound)
        {
            // The sound is required; a null argument fails here before any state is set.
            if (sound == null)
            {
                throw new ArgumentNullException("sound");
            }
            _sound = sound;
        }

        /// <summary>
        /// 音再生クラスを初期化します。
        /// </summary>
        /// <param name="sound">
        /// プレビュー対象のサウンドデータを指定します。
        /// </param>
        /// <param name="samplingRate">
        /// 出力のサンプリングレートの種別を指定します。
        /// </param>
        public PreviewSoundCafe(Sound sound, OutputWaveFileRenderType samplingRate)
        {
            if (sound == null)
            {
                throw new ArgumentNullException("sound");
            }
            _sound = sound;

            // Only k32KHz and k48KHz are mapped; any other value leaves rendererType at its
            // default.
            switch (samplingRate)
            {
                case OutputWaveFileRenderType.k32KHz:
                    rendererType = ChannelCafe.RendererType.k32Khz;
                    break;

                case OutputWaveFileRenderType.k48KHz:
                    rendererType = ChannelCafe.RendererType.k48Khz;
                    break;
            }
        }

        /// <summary>
        /// リソースの利用を終了する。
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// プレビューの使用状態を返す。
        /// </summary>
        public virtual PreviewPlayerState State
        {
            // The base reports Disabled; players that can actually play override this with their
            // real state.
            get { return PreviewPlayerState.Disabled; }
        }

        /// <summary>
        /// プレビュー対象のサウンドデータの名称を返す。
        /// </summary>
        public string Name
        {
            get
            {
                // Returns an empty string instead of throwing when no sound is held.
                if (_sound != null)
                {
                    return _sound.Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// プレビュー対象のサウンドデータを返す。
        /// </summary>
        public Sound Sound
        {
            get { return _sound; }
        }

        /// <summary>
        /// Exposed so subclasses can create channels at the same rate that OutputWaveFile uses to
        /// derive sampleRate.
        /// </summary>
        protected ChannelCafe.RendererType RendererType
        {
            get { return rendererType; }
        }

        /// <summary>
        /// 音再生データを読み込みます。
        /// </summary>
        public abstract void Prepare();

        /// <summary>
        /// 音を再生します。
        /// </summary>
        public abstract void Play();

        /// <summary>
        /// 音の再生を一時休止します。
        /// </summary>
        public abstract void Pause(bool flag);

        /// <summary>
        /// 音の再生を停止します。
        /// </summary>
        public abstract void Stop();

        /// <summary>
        /// Renders the sound to a WAV file at filePath; maxDuration is in seconds because it is
        /// multiplied by 1000 and compared with elapsed milliseconds. With monaural set, each
        /// left/right pair is summed into one sample. The sound thread is paused for the whole run
        /// so that frames advance only through the calls made here.
        /// </summary>
        public virtual void OutputWaveFile(string filePath, int maxDuration, bool monaural)
        {
            // Stereo by default; this count drives the fmt header fields and the block size.
            int channelCount = 2;
            if (monaural)
            {
                channelCount = 1;
            }

            // サウンドの停止
            Stop();

            // 再生中の音声をすべて停止
            SoundSystemCafe.StopAllVoices();

            // サウンドスレッドの停止
            SoundSystemCafe.SoundThreadPause(true);
            // The finally block always stops playback and resumes the sound thread, including
            // after the early return for an unknown renderer type or after an exception.
            try
            {
                uint sampleRate;
                // Only 32 kHz and 48 kHz can be rendered; any other renderer type returns before
                // the file is opened, so no file is created.
                switch (RendererType)
                {
                    case ChannelCafe.RendererType.k32Khz:
                        sampleRate = 32000;
                        break;

                    case ChannelCafe.RendererType.k48Khz:
                        sampleRate = 48000;
                        break;

                    default:
                        return;
                }

                // 再生
                Prepare();
                Play();

                // FileMode.Create truncates any existing file at this path.
                using (var bw = new BinaryWriter(File.Open(filePath, FileMode.Create)))
                {
                    // Bytes per sample frame: 2 × 2 = 4 for stereo, 2 for mono. For example, 48
                    // kHz stereo gives 48000 × 4 = 192000 bytes per second, and 32 kHz mono gives
                    // 32000 × 2 = 64000.
                    var blockAlign = (ushort)(sizeof(short) * channelCount);
                    var bytesPerSec = sampleRate * blockAlign;

#region .waveファイルヘッダー

                    // Writes a 44-byte header: RIFF at offset 0, its size at 4, WAVE at 8, the
                    // 16-byte fmt chunk from 12 to 35, data at 36 and the data size at 40. Those
                    // two size offsets are the ones patched after rendering; each tag character is
                    // ASCII and so takes one byte.
                    bw.Write((new string('R',  1) + 
                              new string('I',  1) + 
                              new string('F',  1) + 
                              new string('F',  1)).ToCharArray()); // "RIFF" + チャンクサイズ(ファイルサイズ - 8 [byte]) (ファイル生成後に算出して補う)
                    // Placeholder for the RIFF size, which is overwritten at offset 4 once the
                    // data length is known.
                    bw.Write(0U);

                    bw.Write((new string('W',  1) + 
                              new string('A',  1) + 
                              new string('V',  1) + 
                              new string('E',  1)).ToCharArray()); // 57 41 56 45  "WAVE"

                    bw.Write((new string('f',  1) + 
                              new string('m',  1) + 
                              new string('t',  1) + 
                              new string(' ',  1)).ToCharArray()); // 66 6D 74 20  "fmt "
                    bw.Write(16U); // fmtチャンクのサイズ
                    bw.Write((ushort)1); // フォーマットＩＤ(リニアPCM)
                    bw.Write((ushort)channelCount); // チャンネル数
                    bw.Write(sampleRate); // サンプリング周波数 [Hz]
                    bw.Write(bytesPerSec); // データの転送速度 [byte/sec]
                    bw.Write(blockAlign); // ブロックサイズ [byte]
                    bw.Write((ushort)16); // １サンプルのデータサイズ（16bit)
                    bw.Write((new string('d',1) + 
                              new string('a', 1) + 
                              new string('t', 1) + 
                              new string('a', 1)).ToCharArray()); // "data" + データチャンクのサイズ(ファイル生成後に算出して補う)

                    // Placeholder for the data chunk size, which is overwritten at offset 40 after
                    // the loop.
                    bw.Write(0U);

#endregion

                    // Converts the limit from seconds to milliseconds, e.g. 10 s gives 10000 ms,
                    // to match elapsedTime, which grows by MSEC_PER_FRAME per frame. The buffer
                    // below holds one frame of interleaved samples at sampleRate.
                    int maxElapsedTime = maxDuration * 1000;

                    // バッファ
                    var buffer = new short[Global.CHANNEL_COUNT * Global.MSEC_PER_FRAME * sampleRate / 1000];

                    // AXSimulateが最初の２回で音が止まるため、スルーします。
                    // （再生してすぐに音を合成すると正常動作しないので、サウンドを２フレーム分動かしています。）
                    if (RendererType == ChannelCafe.RendererType.k32Khz)
                    {
                        // These two warm-up frames are processed and synthesised but never written
                        // to the file, and they do not count toward elapsedTime.
                        for (int frame = 0; frame < 2; frame++)
                        {
                            SoundSystemCafe.SoundFrameProcess();
                            Global.AXSynthesize(buffer, (int)sampleRate);
                        }
                    }

                    // totalBytes counts only the audio bytes written, and later becomes the data
                    // chunk size.
                    int elapsedTime = 0;
                    int totalBytes = 0;
                    // Rendering keeps going after the player reports Stopped while voices are
                    // still active, so release tails are captured; the loop ends only when both
                    // conditions are met.
                    while (this.State != PreviewPlayerState.Stopped ||
                           SoundSystemCafe.GetActiveVoiceCount() > 0)
                    {
                        // Time advances before the check, so the frame in which the limit is
                        // reached is still synthesised and written after Stop and StopAllVoices;
                        // the loop then ends once no voice remains active.
                        elapsedTime += Global.MSEC_PER_FRAME;
                        if (elapsedTime >= maxElapsedTime)
                        {
                            // 最大出力時間に達した場合は、サウンドを停止し、
                            // 出力を終了します。

                            Stop(); // notes: このStopを呼ぶと、bw.Seek()部分で停止する問題が解消する
                            SoundSystemCafe.StopAllVoices();
                        }

                        // Advances the sound system by one frame and then mixes that frame into
                        // the buffer; the two calls must stay in this order for every written
                        // frame.
                        SoundSystemCafe.SoundFrameProcess();
                        Global.AXSynthesize(buffer, (int)sampleRate);

                        // In stereo the interleaved buffer is written unchanged, two bytes per
                        // short.
                        if (monaural == false)
                        {
                            // ステレオ
                            foreach (var b in buffer)
                            {
                                totalBytes += sizeof(short);
                                bw.Write(b);
                            }
                        }
                        else
                        {
                            // モノラル
                            for (int i = 0; i < buffer.Length; i += 2)
                            {
                                // The mono path reads the buffer as left/right pairs, so it writes
                                // half as many samples as the stereo path.
                                short valueLeft = buffer[i + 0];
                                short valueRight = buffer[i + 1];

                                // The cast lets the sum wrap, and the checks below replace a
                                // wrapped value with the limit. For example, 20000 + 20000 = 40000
                                // wraps to -25536; because 20000 > 32767 - 20000 = 12767, the
                                // value becomes 32767. Likewise -20000 + -20000 becomes -32768.
                                // The channels are summed, not averaged.
                                short value = (short)(valueLeft + valueRight);
                                if (0 < valueLeft && 0 < valueRight && valueLeft > Int16.MaxValue - valueRight)
                                {
                                    value = Int16.MaxValue;
                                }
                                else if (valueLeft < 0 && valueRight < 0 && valueLeft < Int16.MinValue - valueRight)
                                {
                                    value = Int16.MinValue;
                                }

                                // Counted per sample actually written, so in mono this is half the
                                // stereo total for the same frames.
                                totalBytes += sizeof(short);
                                bw.Write(value);
                            }
                        }
                    }

                    // The RIFF size is the file size minus 8, which is 36 header bytes after the
                    // size field plus the data. For example, 1000 data bytes give 1036 and a
                    // 1044-byte file.
                    bw.Seek( 4, SeekOrigin.Begin);
                    bw.Write((uint)(36 + totalBytes)); // 36 + totalBytes
                    // Offset 40 is the size field that follows the data tag.
                    bw.Seek(40, SeekOrigin.Begin);
                    bw.Write((uint)totalBytes); // totalBytes
                }

            }
            finally
            {
                // 再生終了
                Stop();
                // Stops every voice left by the render before the sound thread resumes, so nothing
                // keeps sounding afterwards.
                SoundSystemCafe.StopAllVoices();
                // サウンドスレッドの再開
                SoundSystemCafe.SoundThreadPause(false);
            }
        }

        /// <summary>
        /// サウンドデータを読み込む
        /// </summary>
        public virtual void Load()
        {

        }


        /// <summary>
        ///     指定したコンポーネントに対して、ミュートをかけます。
        /// </summary>
        /// <param name="component">
        ///     ミュートをかける対象のComponentを指定。
        /// </param>
        /// <param name="value">
        ///     有効か無効を指定。
        /// </param>
        public virtual void MuteChannel(Component component, bool value)
        {

        }

        /// <summary>
        ///     音の再生パラメータを設定する。
        /// </summary>
        /// <param name="parameterName">
        ///     サウンドに設定するパラメータ
        /// </param>
        public virtual void SetParameter(string parameterName)
        {

        }
    }

    /// <summary>
    /// シーケンスサウンドプレビュークラスを表します。
    /// </summary>
    public class PreviewSequenceSoundCafe : PreviewSoundCafe
    {
        /// <summary>
        /// バンク数を表します。
        /// </summary>
        private const int BankCount = 4;

        /// <summary>
        /// トラック数を表します。
        /// </summary>
        private const int TrackCount = 16;

        /// <summary>
        /// 変数の数を表します。
        /// </summary>
        private const int VariableCount = 16;

        /// <summary>
        /// プロジェクトサービスを表します。
        /// </summary>
        private SoundProjectService _projectService;

        /// <summary>
        /// ローカル変数を表します。
        /// </summary>
        private SeqVariableCafe[] _localVariables = new SeqVariableCafe[VariableCount];

        /// <summary>
        /// トラック変数を表します。
        /// </summary>
        private SeqVariableCafe[,] _trackVariables = new SeqVariableCafe[TrackCount, VariableCount];

        /// <summary>
        /// シーケンスプレイヤーを表します。
        /// </summary>
        private SequenceSoundPlayerCafe _seqPlayer = new SequenceSoundPlayerCafe();


        /// <summary>
        /// PreviewSequenceSoundクラス新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="sound">
        /// プレビュー対象のシーケンスサウンドプレビューを指定します。
        /// </param>
        /// <param name="projectService">
        /// プロジェクトサービスを指定します。
        /// </param>
        /// <param name="samplingRate">
        /// 出力のサンプリングレートの種別を指定します。
        /// </param>
        public PreviewSequenceSoundCafe(SequenceSound sound, SoundProjectService projectService, OutputWaveFileRenderType samplingRate)
            : base(sound, samplingRate)
        {
            // The project service is needed later to resolve sound-set bank names, so it is
            // required here.
            if (projectService == null)
            {
                throw new ArgumentNullException("projectService");
            }
            _projectService = projectService;

            // Creates 16 local variable slots, each constructed with its own index and all
            // starting unchecked.
            for (int i = 0; i < VariableCount; i++)
            {
                _localVariables[i] = new SeqVariableCafe((uint)i);
            }

            // Creates a 16 × 16 grid of track variable slots; each slot is constructed with its
            // variable number, not its track number.
            for (int trackNo = 0; trackNo < TrackCount; trackNo++)
            {
                for (int varNo = 0; varNo < VariableCount; varNo++)
                {
                    _trackVariables[trackNo, varNo] = new SeqVariableCafe((uint)varNo);
                }
            }
        }

        /// <summary>
        /// プレビュープレイヤーの使用状態を取得します。
        /// </summary>
        public override PreviewPlayerState State
        {
            // Stopped covers both an inactive player and a finished one, so the render loops end
            // once the sequence completes. Pause is tested only when the player is active and not
            // finished.
            get
            {
                if (!_seqPlayer.IsActive() || _seqPlayer.IsPlayFinished())
                {
                    return PreviewPlayerState.Stopped;
                }
                else if (_seqPlayer.IsPause())
                {
                    return PreviewPlayerState.Paused;
                }
                return PreviewPlayerState.Playing;
            }
        }

        /// <summary>
        /// プレビュー対象のシーケンスサウンドを取得します。
        /// </summary>
        protected SequenceSound Sound
        {
            // Hides the base property with the sequence type; the cast matches because the
            // constructor accepts only a SequenceSound.
            get { return base.Sound as SequenceSound; }
        }

        /// <summary>
        /// シーケンスファイルの種別を取得します。
        /// </summary>
        private SeqFileManagerCafe.FileType FileType
        {
            get
            {
                // Text and Smf map directly; any other file type falls back to Text.
                switch (this.Sound.FileType)
                {
                    case SequenceSoundFileType.Text:
                        return SeqFileManagerCafe.FileType.Text;

                    case SequenceSoundFileType.Smf:
                        return SeqFileManagerCafe.FileType.Smf;

                    default:
                        return SeqFileManagerCafe.FileType.Text;
                }
            }
        }

        /// <summary>
        /// シーケンス内のグローバル変数に対するアクセスをおこないます。
        /// </summary>
        public static Int16 GetGlobalVariable(Int32 varNo)
        {
            // Global variables use the same 0–15 range as local variables; indexes outside it
            // throw before the player is called.
            if (varNo < 0 || VariableCount <= varNo)
            {
                throw new ArgumentOutOfRangeException("varNo");
            }

            // Static because global variables belong to the player class itself, not to one
            // preview instance.
            return SequenceSoundPlayerCafe.GetGlobalVariable(varNo);
        }
        
        /// <summary>
        /// シーケンス内のグローバル変数に対するアクセスをおこないます。
        /// </summary>
        public static void SetGlobalVariable(Int32 varNo, Int16 var)
        {
            if (varNo < 0 || VariableCount <= varNo)
            {
                throw new ArgumentOutOfRangeException("varNo");
            }
            SequenceSoundPlayerCafe.SetGlobalVariable(varNo, var);
        }
        /// <summary>
        /// サウンドデータを読み込む
        /// </summary>
        public override void Load()
        {
            // Checks bank references first, so a missing or ambiguous bank throws before any file
            // is loaded.
            ValidateSoundSetBanks();

            if (!File.Exists(this.Sound.FilePath))
            {
                throw new FileNotFoundException("file not found.", this.Sound.FilePath);
            }

            // Loads the sequence once and disposes the reader at once; the only effect kept is
            // that a load failure surfaces as an ApplicationException from GetSeqFileReader.
            GetSeqFileReader().Dispose();
            // Any exception raised while walking the banks ends all remaining bank loading without
            // error, including a failed Cast while a bank's regions are enumerated.
            try
            {
                // サウンドセットが持つ波形を読み込む

                foreach (var bank in this.Sound.SoundSetBanks)
                {
                    // Null bank entries and banks whose file is missing are skipped silently here,
                    // unlike in ValidateSoundSetBanks.
                    if(bank != null)
                    {
                        if(File.Exists(bank.FilePath))
                        {
                            BankFileManagerCafe.BankFileInfo bankFileInfo = BankFileManagerCafe.Instance.LoadFile(bank.FilePath);

                            // Collects velocity regions from enabled instruments only, going from
                            // instrument to key region to velocity region. The Casts are lazy, so
                            // an item of an unexpected type throws during the foreach below,
                            // outside the per-region try.
                            IEnumerable<XmlVelocityRegion> velocityRegions = 
                                bankFileInfo.XmlBank.Body.Bank.Items.Cast<XmlInstrument>().
                                Where(instrument => XmlInstrumentParameterAccessor.IsInstrumentEnabled(instrument)).
                                SelectMany(inst => inst.Items).
                                Cast<XmlKeyRegion>().
                                SelectMany(keyRegion => keyRegion.Items).
                                Cast<XmlVelocityRegion>();

                            foreach( var velocityRegion in velocityRegions )
                            {
                                try
                                {

                                // A region with no FilePath parameter yields null here, and the
                                // access on the next line then throws into the per-region catch,
                                // skipping only that region.
                                XmlParameter parameter = velocityRegion.Parameters.FirstOrDefault(param => param.Name == "FilePath");
                            
                                string waveFile = parameter.XmlValue as string;
                                if (waveFile == null || string.IsNullOrEmpty(waveFile))
                                {
                                    continue;
                                }

                                // Wave paths are resolved against the bank file's folder; for
                                // example, bank banks/a.bank with wave waves/x.wav gives
                                // banks/waves/x.wav. A rooted waveFile is returned unchanged by
                                // Path.Combine.
                                string waveFilePath = Path.Combine(Path.GetDirectoryName(bank.FilePath), waveFile);

                                WaveFileManagerCafe.Instance.LoadFile(waveFilePath);
                                
                                }
                                catch {}// 読めない波形もあるので、読み飛ばします。
                            }
                        }
                    }
                }
            }
            catch {} // 読めないサウンドセットがあってもいいので、サウンドセットの読み込みを中断します。
        }

        /// <summary>
        /// 音再生データを読み込みます。
        /// </summary>
        public override void Prepare()
        {
            // Plain preview uses the note-on callback that starts real channels, with no user
            // data.
            this.Prepare(OnNoteOn, null);
        }

        /// <summary>
        /// 音再生データを読み込みます。
        /// </summary>
        public void Prepare(NoteOnCallback callback, object userData)
        {
            // Stops the current playback before the player is initialised again.
            Stop();

            // サウンドセットの存在チェック
            ValidateSoundSetBanks();

            // Checked after the bank validation, so a missing bank is reported before a missing
            // sequence file.
            if (!File.Exists(this.Sound.FilePath))
            {
                throw new FileNotFoundException("file not found.", this.Sound.FilePath);
            }

            // The reader is disposed when setup ends, whether or not setup succeeds.
            using (SeqFileReaderCafe seqData = GetSeqFileReader())
            {
                // Stays 0 when StartPosition is null or empty, so playback starts at the beginning
                // of the data.
                UInt32 startOffset = 0;

                // シーケンスプレイヤー関連のデータを初期化する。
                if ((Sound.StartPosition != null) && 
                    (0 < Sound.StartPosition.Length) && 
                    !seqData.ReadOffsetByLabel(Sound.StartPosition, ref startOffset))
                {
                    // A start label that is given but not found fails the whole Prepare.
                    throw new ApplicationException(string.Format(MessageResource.Message_SequenceStartLabelNotFound, Sound.StartPosition));
                }

                IntPtr start = seqData.GetFileAddress();
                // Track allocation is read at the start offset, so it depends on the label chosen
                // above.
                UInt32 trackFlags = seqData.GetAllocateTrackFlags(startOffset);

                // Initialize must come before Setup, which installs the note-on callback and its
                // user data.
                _seqPlayer.Initialize ();
                _seqPlayer.Setup(trackFlags, callback, userData);

                // When the flags are anything other than exactly 0x0001, the offset is moved by 3
                // before being passed on; for example, 0 becomes 3.
                if (trackFlags != 0x0001)
                {
                    // シーケンスファイルのデータ開始アドレスを、４バイトアラインの値としておくために３加算する。
                    startOffset += 3;
                }

                /// バンクアドレスの配列。
                IntPtr[] banks = {IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero};

                /// 波形アドレスの配列。
                IntPtr[] waves = {IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero};

                /// プレイヤーがアクティブか。
                Boolean[] active = { false, false, false, false };

                // All four bank, wave and active entries are passed empty; notes produce sound
                // only through the note-on callback, which looks up the bank itself.
                _seqPlayer.SetSeqData(start, banks, waves, active, (int)startOffset);

                // Converts the sound's volume by dividing by 127, so 127 gives 1.0 and 64 about
                // 0.504.
                _seqPlayer.SetVolume(this.Sound.Volume / 127.0f);
                _seqPlayer.SetChannelPriority(this.Sound.ChannelPriority);

                /// 各変数を適用します。
                ApplyVariables();
            }

        }

        /// <summary>
        /// 音を再生します。
        /// </summary>
        public override void Play()
        {
            _seqPlayer.Start();
        }


        /// <summary>
        /// 音の再生を一時休止します。
        /// </summary>
        public override void Pause(bool flag)
        {
            _seqPlayer.Pause(flag);
        }

        /// <summary>
        /// 音の再生を停止します。
        /// </summary>
        public override void Stop()
        {
            _seqPlayer.Stop();
        }

        /// <summary>
        /// 音の再生パラメータを設定する。
        /// </summary>
        /// <param name="parameterName">
        /// サウンドに設定するパラメータ
        /// </param>
        public override void SetParameter(string parameterName)
        {
            // The parameter name is ignored; every call just reapplies the sound's current volume,
            // scaled by dividing by 127 as in Prepare.
            Single volume = this.Sound.Volume / 127.0f;

            // Seqサウンドの場合、パラメータにVOLUMEがないため、Volumeを反映
            _seqPlayer.SetVolume(volume);
        }

        /// <summary>
        /// リソースの利用を終了する。
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// このサウンドを再生し、波形データの参照回数を計測します。
        /// </summary>
        /// <param name="maxDuration"></param>
        public void MeasureWaveReferenceCount(int maxDuration, BraraTia.SoundMaker.Profile.ProjectProfileService.MeasureWaveReferenceCount.Data data)
        {
            // Runs the same stopped, thread-paused frame loop as OutputWaveFile but writes no
            // file; maxDuration is in seconds.
            Stop();

            // 再生中の音声をすべて停止
            SoundSystemCafe.StopAllVoices();

            // サウンドスレッドの停止
            SoundSystemCafe.SoundThreadPause(true);
            try
            {
                // The counting callback receives data as its user data and returns no channel, so
                // notes are counted without starting any preview channel.
                Prepare(OnNoteOnForWaveReferenceCount, data);
                Play();

                // The rate is fixed at 32000 regardless of RendererType, which is why the two
                // warm-up frames below always run.
                uint sampleRate = 32000;

                int maxElapsedTime = maxDuration * 1000;

                // バッファ
                var buffer = new short[Global.CHANNEL_COUNT * Global.MSEC_PER_FRAME * sampleRate / 1000];

                //2フレーム分は何もしない(不具合:再生してすぐに音を合成すると
                //出力異常になっているので２フレーム分動かしています。)
                for (int frame = 0; frame < 2; frame++)
                {
                    SoundSystemCafe.SoundFrameProcess();
                    Global.AXSynthesize(buffer, (int)sampleRate);
                }

                // Ends on the same condition as the render loop, so counting covers the whole
                // sequence or stops at the time limit.
                int elapsedTime = 0;
                while (this.State != PreviewPlayerState.Stopped ||
                        SoundSystemCafe.GetActiveVoiceCount() > 0)
                {
                    elapsedTime += Global.MSEC_PER_FRAME;

                    if (elapsedTime >= maxElapsedTime)
                    {
                        // 最大出力時間に達した場合は、サウンドを停止し、
                        // 出力を終了します。

                        Stop();
                        SoundSystemCafe.StopAllVoices();
                    }

                    // The synthesised samples are discarded; these calls only advance playback so
                    // that note-on callbacks fire.
                    SoundSystemCafe.SoundFrameProcess();
                    Global.AXSynthesize(buffer, (int)sampleRate);

                }
            }
            finally
            {
                // 再生終了
                Stop();
                // Stops every voice and then resumes the sound thread, even if Prepare threw.
                SoundSystemCafe.StopAllVoices();
                // サウンドスレッドの再開
                SoundSystemCafe.SoundThreadPause(false);
            }
        }
        /// <summary>
        /// ローカル変数の値を取得します。(プレビュープレイヤーで保持しているローカル変数)
        /// </summary>
        public Int16 GetLocalVariable(Int32 varNo)
        {
            // The value comes from the player, not from the cached slot, so it reflects changes
            // made by the running sequence.
            if (varNo < 0 || VariableCount <= varNo)
            {
                throw new ArgumentOutOfRangeException("varNo");
            }

            return this._seqPlayer.GetLocalVariable(varNo);
        }

        /// <summary>
        /// ローカル変数の値を設定します。(プレビュープレイヤーで保持しているローカル変数)
        /// </summary>
        public void SetLocalVariable(Int32 varNo, Int16 var)
        {
            if (varNo < 0 || VariableCount <= varNo)
            {
                throw new ArgumentOutOfRangeException("varNo");
            }

            // Marking the slot checked makes ApplyVariables send it again on every later Prepare;
            // the value is also sent to the player at once.
            _localVariables[varNo].Checked = true;
            _localVariables[varNo].Value = var;
            _seqPlayer.SetLocalVariable(varNo, var);
        }

        /// <summary>
        /// トラック変数の値を取得します。
        /// </summary>
        public Int16 GetTrackVariable(Int32 trackNo, Int32 varNo)
        {
            if (varNo < 0 || VariableCount <= varNo)
            {
                throw new ArgumentOutOfRangeException("varNo");
            }

            // Reads the live value from the player.
            return _seqPlayer.GetTrackVariable(trackNo, varNo);
        }

        /// <summary>
        /// トラック変数の値を設定します。
        /// </summary>
        public void SetTrackVariable(Int32 trackNo, Int32 varNo, Int16 var)
        {
            // Track and variable numbers must both be 0–15 before the cached grid is touched.
            if (trackNo < 0 || TrackCount <= trackNo)
            {
                throw new ArgumentOutOfRangeException("trackNo");
            }

            if (varNo < 0 || VariableCount <= varNo)
            {
                throw new ArgumentOutOfRangeException("varNo");
            }
            // As with local variables, a checked slot survives across Prepare calls and is applied
            // again each time.
            _trackVariables[trackNo, varNo].Checked = true;
            _trackVariables[trackNo, varNo].Value = var;
            _seqPlayer.SetTrackVariable(trackNo, varNo, var);
        }



        /// <summary>
        /// シーケンスファイルを読み込み、シーケンスデータファイルから読み込んだデータを返します。
        /// </summary>
        private SeqFileReaderCafe GetSeqFileReader()
        {
            // Any failure, including a null result, is replaced by one ApplicationException with
            // the play-failure message. The caller owns the returned reader and must dispose it.
            try
            {
                var seqFileInfo = SeqFileManagerCafe.Instance.LoadFile(this.Sound.FilePath, this.FileType);

                // A null result is turned into an exception so that it reaches the same catch as a
                // load error.
                if (seqFileInfo == null) throw new Exception();

                return new SeqFileReaderCafe(seqFileInfo.GetSeqDataPtr());
            }
            catch
            {
                throw new ApplicationException(MessageResource.Message_FailedToPlaySound);
            }
        }
        /// <summary>
        /// サウンドセットが存在しているかを検証します。ない場合は例外を返します。
        /// </summary>
        private void ValidateSoundSetBanks()
        {
            // Throws on the first failing reference; a reference passes only if its name maps to
            // exactly one component, that component is a SoundSetBank, and its file exists.
            foreach (var bankRef in this.Sound.SoundSetBankReferences)
            {
                // References with an empty target name count as unused slots and are skipped.
                if (bankRef.TargetName == string.Empty) continue;

                // サウンドセットバンクを取得し、存在しているかを検証します。
                if (this._projectService.ComponentDictionary.Contains(bankRef.TargetName) == false)
                {
                    throw new ApplicationException(string.Format(MessageResource.Message_TargetBankNotFound, bankRef.TargetName));
                }

                var components = this._projectService.ComponentDictionary[bankRef.TargetName];

                // A name shared by several components and a name that belongs to something other
                // than a bank both give the same not-found error.
                if (components.Length != 1 || (components[0] is SoundSetBank) == false)
                {
                    throw new ApplicationException(string.Format(MessageResource.Message_TargetBankNotFound, bankRef.TargetName));
                }

                var bank = components[0] as SoundSetBank;

                if (!File.Exists(bank.FilePath))
                {
                     throw new FileNotFoundException("file not found.", bank.FilePath);
                }
            }
        }

        /// <summary>
        /// サウンドセットを取得します。
        /// </summary>
        private SoundSetBank GetSoundSetBank(Int32 index)
        {           
            // The index is the bank number from a note-on; any exception thrown here is caught by
            // OnNoteOn, which then returns no channel.
            return this.Sound.SoundSetBanks[index];          
        }
        
        /// <summary>
        /// 各変数の値を適用する。
        /// </summary>
        private void ApplyVariables()
        {
            // Sends only checked slots, so variables never set through this class keep whatever
            // value the freshly set-up player has.
            for (Int32 varNo = 0; varNo < VariableCount; varNo++)
            {
                if (_localVariables[varNo].Checked)
                {
                    _seqPlayer.SetLocalVariable(varNo, (Int16) _localVariables[varNo].Value);
                }
            }

            // Walks all 16 × 16 track slots and applies only the checked ones.
            for (Int32 trackNo = 0; trackNo < TrackCount; trackNo++)
            {
                for (Int32 varNo = 0; varNo < VariableCount; varNo++)
                {
                    if (_trackVariables[trackNo, varNo].Checked)
                    {
                        _seqPlayer.SetTrackVariable(trackNo, varNo, (Int16) _trackVariables[trackNo, varNo].Value);
                    }
                }
            }
        }

        /// <summary>
        /// Note-on callback for normal preview: it finds the bank by the note's bank number,
        /// creates a preview channel from the bank file and the note info at this preview's
        /// renderer type, starts it, and returns its channel to the player. A null return means the
        /// note is not sounded, and any exception becomes null.
        /// </summary>
        private ChannelCafe OnNoteOn
            (IntPtr seqPlayer, 
            int bankNo, 
            ref NoteOnInfo noteOnInfo,
            object userData)
        {
            try
            {
                SoundSetBank bank = GetSoundSetBank(bankNo);

                // An empty bank slot silences the note instead of failing.
                if (bank == null)
                {
                    // 指定したサウンドセットバンクが存在しないので、音符の発音を行わない。
                    return null;
                }
                
                // プレビューチャンネルを生成する。
                PreviewChannelCafe prevChannelToPlay = 
                    new PreviewSequenceChannelCafe(bank.FilePath, ref noteOnInfo, RendererType);

                // プレビュー（音声）チャンネルが生成できないので、
                // サウンドセットの読み込みができないと考える。
                if (prevChannelToPlay == null)
                {
                    // Thrown only to reach the catch below, which turns it into a null channel.
                    throw new ApplicationException("invalid bank file path.");
                }

                // プレビュー（音声）チャンネルを開始する。
                prevChannelToPlay.Start();
                // The player receives the channel that has already been started.
                return prevChannelToPlay.Channel;
            }
            catch
            {
                // 発音できない場合は、null を返しておきます。
                return null;
            }
        }

        /// <summary>
        /// 発音ごとに波形データの参照回数を数えます。
        /// </summary>
        private ChannelCafe OnNoteOnForWaveReferenceCount 
            (IntPtr seqPlayer,
             int bankNo,
             ref NoteOnInfo noteOnInfo,
             object userData)
        {
            // Counting is skipped when the user data is not the measurement data object, and null
            // is returned in every case, so no note allocates a channel.
            BraraTia.SoundMaker.Profile.ProjectProfileService.MeasureWaveReferenceCount.Data data = userData as BraraTia.SoundMaker.Profile.ProjectProfileService.MeasureWaveReferenceCount.Data;
            if( data != null )
            {
                // Counts one reference per note-on, keyed by bank, program, key and velocity.
                data.Count( bankNo,
                            noteOnInfo.prgNo,
                            noteOnInfo.key,
                            noteOnInfo.velocity );
            }
            return null;
        }
    }
}
