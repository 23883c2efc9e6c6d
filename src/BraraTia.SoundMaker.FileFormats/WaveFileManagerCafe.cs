/*
 * Caches decoded wave files by full path plus any loop settings passed in, and hands out pinned
 * per-channel PCM buffers by address. LoadFile builds a cache key with GetKey, reuses a cached
 * WaveFileInfo unless the file's write time changed, and opens a new one otherwise. Reload reopens
 * changed entries with their earlier loop settings, and ClearWaveFileCache disposes everything.
 * WaveFileInfo.Open reads the file, resolves the effective loop from the arguments and the file's
 * own loop data, and runs the PCM encoder. It pins each output buffer so GetWaveDataAddr can
 * return stable addresses until FreeWaveData releases them.
 */
namespace BraraTia.SoundMaker.FileFormats
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using BraraTia.SoundFoundation.Codecs;
    using BraraTia.SoundFoundation.Core.IO;
    using BraraTia.SoundFoundation.FileFormats.Wave;

    public class WaveFileManagerCafe
    {
        private static WaveFileManagerCafe InstanceInternal = new WaveFileManagerCafe();

        /// <summary>
        /// [フルパス]でWaveInfoのハッシュです。
        /// </summary>
        private Hashtable waveFiles = new Hashtable();

        private WaveFileManagerCafe()
        {
        }

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        public static WaveFileManagerCafe Instance
        {
            get
            {
                return InstanceInternal;
            }
        }

        /// <summary>
        /// 読み込みに失敗するとnullを返します。
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public WaveFileInfo LoadFile(string filePath)
        {
            return this.LoadFile(filePath, null, null, null);
        }

        /// <summary>
        /// 読み込みに失敗するとnullを返します。
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">filePathにnullを渡した場合。</exception>
        /// <exception cref="ArgumentException">FrameCountが 0 だった場合。</exception>
        public WaveFileInfo LoadFile(string filePath, bool? isLoop, int? loopStart, int? loopEnd)
        {
            var fullPath = PathUtility.GetFullPath(filePath);

            WaveFileInfo info;
            // Different loop arguments give different keys, so the same file can be cached several
            // times, once per loop setting.
            var cacheKey = this.GetKey(fullPath, isLoop, loopStart, loopEnd);
            if (this.waveFiles.Contains(cacheKey))
            {
                info = (WaveFileInfo)this.waveFiles[cacheKey];
                System.DateTime lastModifiedTime = File.GetLastWriteTime(filePath);
                if (info.LastModifiedTime != lastModifiedTime)
                {
                    // A failed reopen returns null and a failed first open caches nothing; the
                    // exceptions themselves, including the one for a zero FrameCount, are not
                    // passed on.
                    try
                    {
                        info.Open(filePath, isLoop, loopStart, loopEnd);
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
            else
            {
                info = new WaveFileInfo();
                try
                {
                    info.Open(filePath, isLoop, loopStart, loopEnd);
                    // The info is cached only after Open returned without throwing.
                    this.waveFiles[cacheKey] = info;
                }
                catch
                {
                    return null;
                }
            }
            return info;
        }

        public void Reload()
        {
            // Reload adds and removes no entries, so the Hashtable can be enumerated directly. An
            // entry that fails to reopen keeps its place but loses its pinned buffers through
            // Invalidate.
            foreach (WaveFileInfo info in this.waveFiles.Values)
            {
                System.DateTime lastModifiedTime = File.GetLastWriteTime(info.FilePath);
                if (info.LastModifiedTime != lastModifiedTime)
                {
                    try
                    {
                        info.Open(info.FilePath);
                    }
                    catch
                    {
                        info.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// 波形ファイルのキャッシュをすべてクリアします。
        /// </summary>
        public void ClearWaveFileCache()
        {
            // Every entry is disposed before the table is cleared, which releases all pinned
            // buffers, so addresses obtained earlier from GetWaveDataAddr stop being valid.
            foreach (WaveFileInfo info in this.waveFiles.Values)
            {
                info.Dispose();
            }

            this.waveFiles.Clear();
        }

        /// <summary>
        /// With no loop arguments the key is the path itself. Otherwise query-style parameters
        /// follow a "?": for example, path "a.wav" with true, 10 and 20 gives
        /// "a.wav?isLoop=True&amp;loopStart=10&amp;loopEnd=20".
        /// </summary>
        private string GetKey(string filePath, bool? isLoop, int? loopStart, int? loopEnd)
        {
            if (isLoop == null && loopStart == null && loopEnd == null)
            {
                return filePath;
            }
            else
            {
                var sb = new StringBuilder(filePath);
                sb.Append("?");
                if (isLoop != null)
                {
                    sb.Append("isLoop=");
                    sb.Append(isLoop.Value.ToString());
                }

                if (loopStart != null)
                {
                    if (isLoop != null)
                    {
                        sb.Append("&");
                    }

                    sb.Append("loopStart=");
                    sb.Append(loopStart.Value.ToString());
                }

                if (loopEnd != null)
                {
                    if (loopStart != null)
                    {
                        sb.Append("&");
                    }

                    sb.Append("loopEnd=");
                    sb.Append(loopEnd.Value.ToString());
                }

                return sb.ToString();
            }
        }

        public class WaveFileInfo : IDisposable
        {
            /// <summary>
            /// These hold the resolved loop values from the last Open; while they are null, the
            /// properties below fall back to the WaveFile's own loop data.
            /// </summary>
            private bool? isLoop = null;

            private long? loopStartFrame = null;

            private long? loopEndFrame = null;

            private long? originalLoopStartFrame = null;

            /// <summary>
            /// 開くときに指定されたループの設定です。開き直すときにも使います。
            /// </summary>
            private bool? openIsLoop = null;

            private int? openLoopStartFrame = null;

            private int? openLoopEndFrame = null;

            private bool isDisposed;

            private WaveFile waveFile;

            private System.DateTime lastModifiedTime;

            private string filePath;

            /// <summary>
            /// 波形データへのポインタ配列。
            /// </summary>
            private GCHandle[] waveDataPtrArray;

            /// <summary>
            /// The finalizer releases the pinned buffers if Dispose was never called.
            /// </summary>
            ~WaveFileInfo()
            {
                this.Dispose();
            }

            public WaveFile WaveFile
            {
                get
                {
                    return this.waveFile;
                }
            }

            public System.DateTime LastModifiedTime
            {
                get { return this.lastModifiedTime; }
            }

            public string FilePath
            {
                get { return this.filePath; }
            }

            public bool IsLoop
            {
                get
                {
                    return this.isLoop ?? this.WaveFile.IsLoop;
                }
            }

            public long LoopStartFrame
            {
                get
                {
                    return this.loopStartFrame ?? this.WaveFile.LoopStartFrame;
                }
            }

            public long LoopEndFrame
            {
                get
                {
                    return this.loopEndFrame ?? this.WaveFile.LoopEndFrame;
                }
            }

            public long OriginalLoopStartFrame
            {
                get
                {
                    return this.originalLoopStartFrame ?? this.LoopStartFrame;
                }
            }

            /// <summary>
            /// channel indexes the encoder's output buffers from the last Open. The address is
            /// valid only while those buffers stay pinned, that is until Invalidate, Dispose or the
            /// next Open.
            /// </summary>
            public long GetWaveDataAddr(int channel)
            {
                return this.waveDataPtrArray[channel].AddrOfPinnedObject().ToInt64();
            }

            public void Invalidate()
            {
                this.FreeWaveData();
            }

            /// <summary>
            /// 波形ファイルを前回と同じループの設定で開き直します。
            /// </summary>
            /// <param name="filePath">ファイルパス</param>
            public void Open(string filePath)
            {
                this.Open(filePath, this.openIsLoop, this.openLoopStartFrame, this.openLoopEndFrame);
            }

            /// <summary>
            /// 波形ファイルを開きます。
            /// </summary>
            /// <param name="filePath">ファイルパス</param>
            public void Open(string filePath, bool? isLoop, int? loopStartFrame, int? loopEndFrame)
            {
                // The write time and the requested loop arguments are stored before reading, so
                // Open(string) reuses these arguments even if this read then throws.
                this.lastModifiedTime = File.GetLastWriteTime(filePath);
                this.openIsLoop = isLoop;
                this.openLoopStartFrame = loopStartFrame;
                this.openLoopEndFrame = loopEndFrame;
                using (var reader = WaveFileReader.CreateInstance(filePath))
                {
                    this.waveFile = reader.Open(filePath);
                    if (this.waveFile.FrameCount == 0)
                    {
                        throw new ApplicationException("FrameCount == 0");
                    }

                    // A null isLoop counts as looping. When looping is off, both frames stay -1
                    // and are stored that way.
                    bool looping = isLoop != null ? isLoop.Value : true;
                    int loopStart = -1;
                    int loopEnd = -1;

                    if (looping)
                    {
                        loopStart = loopStartFrame != null ? loopStartFrame.Value : -1;
                        loopEnd = loopEndFrame != null ? loopEndFrame.Value : -1;
                    }

                    if (looping)
                    {
                        // Missing, negative or equal frames fall back to the file. For a file
                        // looping from 100 to 2000, start 100 and end 2000 are used; for a file
                        // without a usable loop, looping turns off and the range becomes 0 to
                        // FrameCount.
                        if (loopStart < 0 || loopEnd < 0 || loopStart == loopEnd)
                        {
                            // この条件式が成立したら、BraraTiaファイルの再現のため、くらいの意味。
                            // 意味的にはおかしな挙動が起こるはず。
                            looping = waveFile.IsLoop && waveFile.LoopStartFrame != waveFile.LoopEndFrame;
                            loopStart = (int)(looping ? this.waveFile.LoopStartFrame : 0);
                            loopEnd = (int)(looping ? this.waveFile.LoopEndFrame : this.waveFile.FrameCount);
                        }
                    }

                    this.isLoop = looping;
                    this.loopStartFrame = loopStart;
                    this.loopEndFrame = loopEnd;

                    // OriginalLoopStartFrame therefore equals LoopStartFrame after every Open.
                    this.originalLoopStartFrame = this.loopStartFrame;
                    // Wav files are treated as little-endian and other formats as big-endian.
                    // Samples count as signed except for 8-bit wav, which stores unsigned samples.
                    WaveFormat format = new WaveFormat()
                    {
                        BitsPerSample = this.waveFile.SampleBit,
                        ChannelCount = this.waveFile.ChannelCount,
                        Encoding = "PCM",
                        HasLoop = looping,
                        IsLittleEndian = this.waveFile is WaveFileWav,
                        IsSigned = !(this.waveFile is WaveFileWav) || this.waveFile.SampleBit != 8,
                        OriginalLoopStartFrame = loopStart,
                        OriginalLoopEndFrame = loopEnd,
                        LoopStartFrame = loopStart,
                        LoopEndFrame = loopEnd,
                        SamplingRate = this.waveFile.SampleRate
                    };
                    var encoder = BraraTiaWaveEncoderFactory.Instance.Create("PCM");
                    // The encoder reads the raw sample data from the reader's data stream as
                    // described by format; GetWaveDataAddr indexes its output entries by channel.
                    using (WaveStream stream = new WaveStream(format, reader.OpenDataStream()))
                    {
                        var codecOutput = encoder.Run(stream);

                        this.filePath = filePath;

                        // Old buffers are released only after encoding succeeded, so a failure
                        // before this point leaves the previous pinned data in place.
                        this.FreeWaveData();
                        this.waveDataPtrArray = new GCHandle[codecOutput.Length];

                        for (int i = 0; i < codecOutput.Length; i++)
                        {
                            // Each output buffer is pinned so the address that GetWaveDataAddr
                            // hands out as a number stays fixed.
                            this.waveDataPtrArray[i] = GCHandle.Alloc(
                                                                      codecOutput[i].Data,
                                                                      GCHandleType.Pinned);
                        }
                    }
                }
            }

            public void Dispose()
            {
                // The flag makes a second call do nothing, including the one the finalizer makes
                // after an explicit Dispose.
                if (this.isDisposed)
                {
                    return;
                }

                this.isDisposed = true;

                this.FreeWaveData();
            }

            private void FreeWaveData()
            {
                // Setting the array to null afterwards means repeated calls, such as Invalidate
                // followed by Dispose, free each handle only once.
                if (this.waveDataPtrArray != null)
                {
                    foreach (var t in this.waveDataPtrArray)
                    {
                        t.Free();
                    }
                    this.waveDataPtrArray = null;
                }
            }
        }
    }
}
