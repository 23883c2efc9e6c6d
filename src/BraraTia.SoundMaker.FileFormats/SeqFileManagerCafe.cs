/*
 * Caches compiled sequence data for standard MIDI, text and binary sequence files, keeping one
 * dictionary per file type keyed by full path. LoadFile picks the dictionary from the FileType and
 * returns a cached SeqFileInfo unless one of its recorded dependency files changed; otherwise it
 * opens or reopens it, and failed reopens are disposed and dropped. SeqFileInfo.Open turns each
 * input into binary form with external converters, taking MIDI to text first and then text to
 * binary. It then parses the labels from the binary with a big-endian reader and keeps the raw
 * bytes pinned so GetSeqDataPtr can hand out a stable address. IsUpdateFile compares the recorded
 * write times of the dependency files with the current ones.
 */
namespace BraraTia.SoundMaker.FileFormats
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using BraraTia.SoundFoundation.Core.IO;
    using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
    using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
    using BraraTia.SoundMaker.Framework;
    using BraraTia.SoundMaker.Framework.Resources;
    using BraraTia.ToolDevelopmentKit.Collections;

    /// <summary>
    /// Seqファイルの一括管理クラスです。
    /// </summary>
    public class SeqFileManagerCafe
    {
        private static SeqFileManagerCafe InstanceInternal = new SeqFileManagerCafe();

        /// <summary>
        /// The three caches are separate, so one path loaded as two different types is opened,
        /// converted and cached twice, once per type.
        /// </summary>
        private Dictionary<string, SeqFileInfo> seqFilesSmf = new Dictionary<string, SeqFileInfo>();

        private Dictionary<string, SeqFileInfo> seqFilesText = new Dictionary<string, SeqFileInfo>();

        private Dictionary<string, SeqFileInfo> seqFilesBin = new Dictionary<string, SeqFileInfo>();

        private SeqFileManagerCafe()
        {
        }

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        public static SeqFileManagerCafe Instance
        {
            get
            {
                return InstanceInternal;
            }
        }

        public SeqFileInfo LoadFile(string filePath, FileType fileType)
        {
            Dictionary<string, SeqFileInfo> seqFiles;
            switch (fileType)
            {
                case FileType.Smf:
                    seqFiles = this.seqFilesSmf;
                    break;
                case FileType.Text:
                    seqFiles = this.seqFilesText;
                    break;
                case FileType.Binary:
                    seqFiles = this.seqFilesBin;
                    break;
                default:
                    // Any value outside the three enum members returns null without touching a
                    // cache.
                    return null;
            }

            SeqFileInfo info;

            string cachePath = PathUtility.GetFullPath(filePath);

            if (seqFiles.ContainsKey(cachePath))
            {
                info = seqFiles[cachePath];
                // IsUpdateFile checks every recorded dependency, not just filePath, so a change in
                // any file the lexer listed also triggers reopening.
                if (info.IsUpdateFile())
                {
                    if (!info.Open(filePath, fileType))
                    {
                        // 開き直しに失敗した場合はキャッシュから消す
                        info.Dispose();
                        seqFiles.Remove(cachePath);
                        return null;
                    }
                }
            }
            else
            {
                info = new SeqFileInfo();
                if (!info.Open(filePath, fileType))
                {
                    return null;
                }
                // Only a file that opened successfully is cached; a failed first open leaves
                // nothing behind and returns null.
                seqFiles[cachePath] = info;
            }

            return info;
        }

        /// <summary>
        /// すべてのBank情報をリロードします。
        /// </summary>
        public void Reload()
        {
            this.Reload(this.seqFilesSmf);
            this.Reload(this.seqFilesText);
            this.Reload(this.seqFilesBin);
        }

        private void Reload(Dictionary<string, SeqFileInfo> seqFiles)
        {
            // リロードすることで開けなくなったものを削除するため、
            // 途中でコレクションの中身が消えてしまわぬよう、
            // リストを作ります
            var reloadCacheInfos = new List<SeqFileInfo>(seqFiles.Values);

            foreach (var info in reloadCacheInfos)
            {
                // ファイルの更新を確認
                if (info.IsUpdateFile())
                {
                    if (!info.Open(info.FilePath, info.FileType))
                    {
                        // 開き直しに失敗した場合はキャッシュから消す
                        info.Dispose();
                        seqFiles.Remove(PathUtility.GetFullPath(info.FilePath));
                    }
                }
            }
        }

        public enum FileType
        {
            /// <summary>
            /// 標準MIDIファイルです。
            /// </summary>
            Smf = 0,

            /// <summary>
            /// テキスト形式シーケンスファイルです。
            /// </summary>
            Text = 1,

            /// <summary>
            /// バイナリ形式シーケンスファイルです。
            /// </summary>
            Binary = 2,
        }

        public class SeqFileInfo : IDisposable
        {
            /// <summary>
            /// Maps each file whose change should force a reopen to the write time seen when it was
            /// recorded; IsUpdateFile compares against these values.
            /// </summary>
            private Dictionary<string, DateTime> dependFiles = new Dictionary<string, DateTime>();

            private SequenceSoundBinaryReader sequenceSoundBinaryReader = new SequenceSoundBinaryReader();

            private string filePath;

            private FileType fileType;

            private byte[] seqData;

            /// <summary>
            /// Pins seqData so the address from GetSeqDataPtr stays fixed while the garbage
            /// collector runs; it is replaced on each successful Open and freed by Dispose.
            /// </summary>
            private GCHandle seqDataHandle;

            public IKeyedList<string, LabelInfo> LabelInfoList
            {
                get
                {
                    return this.sequenceSoundBinaryReader.LabelInfos;
                }
            }

            public string FilePath
            {
                get
                {
                    return this.filePath;
                }
            }

            public FileType FileType
            {
                get
                {
                    return this.fileType;
                }
            }

            /// <summary>
            /// シーケンスファイルをオープンします。
            /// </summary>
            /// <param name="filePath">オープンするファイルへのパスです。</param>
            /// <param name="fileType">オープンするファイルのタイプです。</param>
            /// <returns>オープンに成功した場合、trueが返ります。</returns>
            public bool Open(string filePath, FileType fileType)
            {
                if (fileType == FileType.Smf)
                {
                    // For MIDI input, the intermediate text file is first placed in the source
                    // file's directory under a random name and created empty. If that name already
                    // exists or creating it throws, a system temp file is used instead.
                    var outPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetRandomFileName());
                    if (File.Exists(outPath))
                    {
                        outPath = Path.GetTempFileName();
                    }
                    else
                    {
                        try
                        {
                            using (File.Create(outPath))
                            {
                                // nop
                            }
                        }
                        catch (Exception)
                        {
                            outPath = Path.GetTempFileName();
                        }
                    }
                    // Both intermediates are deleted in the finally block, whether conversion
                    // succeeds, returns false or throws.
                    var binPath = Path.GetTempFileName();
                    try
                    {
                        if (!ConvertSmfFile(filePath, outPath))
                        {
                            // 変換失敗
                            return false;
                        }

                        // 依存ファイルを更新
                        SequenceSoundTextLexer lexer = new SequenceSoundTextLexer(outPath);
                        while (lexer.ReadToken() != TokenId.END_OF_FILE)
                        {
                            // 構文解析は行わず、EndOfFileまでの
                            // ディレクティブの読み飛ばしを行いながら
                            // 依存ファイルを列挙させます。
                        }
                        // The table is cleared only after the lexer has read to the end, and is
                        // then refilled with the current write time of each file it listed.
                        this.dependFiles.Clear();
                        foreach (var path in lexer.DependFiles)
                        {
                            this.dependFiles[path] = File.GetLastWriteTime(path);
                        }
                        lexer.Dispose();
                        lexer = null;
                        // The MIDI source is recorded because the lexer only saw the converted
                        // text. The intermediate is removed because it is deleted in the finally
                        // block, and GetLastWriteTime on a missing file returns a fixed
                        // placeholder time, so leaving it in would make IsUpdateFile report a
                        // change on every check.
                        this.dependFiles[filePath] = File.GetLastWriteTime(filePath);
                        this.dependFiles.Remove(outPath);

                        if (!ConvertTextSeqFile(outPath, binPath))
                        {
                            // 変換失敗
                            return false;
                        }
                        // The out argument writes straight into the seqData field, which is pinned
                        // again below.
                        this.LoadBinaryFile(binPath, out this.seqData);
                    }
                    finally
                    {
                        File.Delete(outPath);
                        File.Delete(binPath);
                    }
                }
                else if (fileType == FileType.Text)
                {
                    // For text input the lexer reads the source itself, and the converter writes
                    // binary into a temp file that is read back and then deleted.
                    var outPath = Path.GetTempFileName();
                    try
                    {
                        // 依存ファイルを更新
                        SequenceSoundTextLexer lexer = new SequenceSoundTextLexer(filePath);
                        while (lexer.ReadToken() != TokenId.END_OF_FILE)
                        {
                            // 構文解析は行わず、EndOfFileまでの
                            // ディレクティブの読み飛ばしを行いながら
                            // 依存ファイルを列挙させます。
                        }
                        this.dependFiles.Clear();
                        foreach (var path in lexer.DependFiles)
                        {
                            this.dependFiles[path] = File.GetLastWriteTime(path);
                        }
                        lexer.Dispose();
                        lexer = null;

                        if (!ConvertTextSeqFile(filePath, outPath))
                        {
                            // 変換失敗
                            return false;
                        }
                        this.LoadBinaryFile(outPath, out this.seqData);
                    }
                    finally
                    {
                        File.Delete(outPath);
                    }
                }
                else if (fileType == FileType.Binary)
                {
                    // Binary input needs no conversion, so the file itself is recorded as a
                    // dependency and read directly.
                    this.dependFiles[filePath] = File.GetLastWriteTime(filePath);
                    this.LoadBinaryFile(filePath, out this.seqData);
                }
                else
                {
                    return false;
                }
                // These fields and the pin are updated only when the chosen branch got this far;
                // every false return comes earlier.
                this.filePath = filePath;
                this.fileType = fileType;
                // The previous pin is released before the new array is pinned, so one handle is
                // held at a time. The IsAllocated check matters because Free throws on a handle
                // that was never allocated.
                if (this.seqDataHandle.IsAllocated)
                {
                    this.seqDataHandle.Free();
                }
                this.seqDataHandle = GCHandle.Alloc(this.seqData, GCHandleType.Pinned);
                return true;
            }

            /// <summary>
            /// シーケンスデータへのポインターを取得します。
            /// </summary>
            /// <returns></returns>
            public IntPtr GetSeqDataPtr()
            {
                // Valid only after a successful Open and before Dispose, since an unallocated
                // handle makes AddrOfPinnedObject throw. The address changes whenever Open
                // succeeds again.
                return this.seqDataHandle.AddrOfPinnedObject();
            }

            /// <summary>
            /// ファイルが更新されているかどうかを返します。
            /// </summary>
            /// <returns>ファイルが更新されていたらtrue、そうでなければfalse。</returns>
            public bool IsUpdateFile()
            {
                // Returns true at the first recorded file whose current write time differs from
                // the stored one; with an empty table it returns false.
                foreach (var keyValuePair in this.dependFiles)
                {
                    var lastWriteTime = File.GetLastWriteTime(keyValuePair.Key);
                    if (lastWriteTime != keyValuePair.Value)
                    {
                        return true;
                    }
                }
                return false;
            }

            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Only the pin is released, and a second call does nothing because IsAllocated is
            /// checked first.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (this.seqDataHandle.IsAllocated)
                {
                    this.seqDataHandle.Free();
                }
            }

            private static bool ConvertSmfFile(string smfFilePath, string outFilePath)
            {
                // Both paths are wrapped in double quotes so that spaces in them keep each path a
                // single argument, with outFilePath passed after -o.
                var args = "-o \"" + outFilePath + "\" \"" + smfFilePath + "\"";

                using (var process = new Process())
                {
                    var sb = new StringBuilder();
                    try
                    {
                        process.StartInfo.FileName = ApplicationBase.Instance.Traits.ConversionTraits.SmfConverterPath;
                        process.StartInfo.Arguments = args;
                        process.StartInfo.CreateNoWindow = true;
                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.RedirectStandardError = true;
                        // Standard error lines are gathered asynchronously into sb; a null Data
                        // marks the end of the stream and is skipped.
                        process.ErrorDataReceived += (sender, e) =>
                        {
                            if (e.Data != null)
                            {
                                sb.AppendLine(e.Data);
                            }
                        };
                        process.Start();
                        process.BeginErrorReadLine();
                        // WaitForExit without a timeout blocks until the converter ends. A
                        // non-zero exit code then throws, and the catch below turns that, like a
                        // failure to start the process, into a false result.
                        process.WaitForExit();
                        if (process.ExitCode != 0)
                        {
                            throw new ApplicationException(MessageResource.Message_FailedToConvertTextSequence + "\n\n" + sb.ToString());
                        }

                        return process.ExitCode == 0;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Works the same way as ConvertSmfFile but runs the text sequence converter, writing
            /// binary output to outFilePath; a non-zero exit or a start failure yields false.
            /// </summary>
            private static bool ConvertTextSeqFile(string textFilePath, string outFilePath)
            {
                var args = "-o \"" + outFilePath + "\" \"" + textFilePath + "\"";

                using (var process = new Process())
                {
                    var sb = new StringBuilder();
                    try
                    {
                        process.StartInfo.FileName = ApplicationBase.Instance.Traits.ConversionTraits.SequenceSoundTextConverterPath;
                        process.StartInfo.Arguments = args;
                        process.StartInfo.CreateNoWindow = true;
                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.RedirectStandardError = true;
                        process.ErrorDataReceived += (sender, e) =>
                        {
                            if (e.Data != null)
                            {
                                sb.AppendLine(e.Data);
                            }
                        };
                        process.Start();
                        process.BeginErrorReadLine();
                        process.WaitForExit();
                        if (process.ExitCode != 0)
                        {
                            throw new ApplicationException(MessageResource.Message_FailedToConvertTextSequence + "\n\n" + sb.ToString());
                        }

                        return process.ExitCode == 0;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            private void LoadBinaryFile(string filePath, out byte[] data)
            {
                using (var fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Parsing fills the reader's label list, which LabelInfoList exposes, before
                    // the whole file is read again as raw bytes for the pinned buffer.
                    var bigEndianReader = BigEndianBinaryReader.Create(fileStream);
                    this.sequenceSoundBinaryReader.Parse(bigEndianReader);
                }

                data = File.ReadAllBytes(filePath);
            }
        }
    }
}
