/*
 * Caches parsed XML bank files by full path, all through one shared instance. LoadFile returns the
 * cached BankFileInfo when the file's last write time still matches. It reopens the entry in place
 * when the time differs and drops it from the cache when reopening fails. Reload applies the same
 * check to every entry at once. BankFileInfo reads the file with XmlSerializer and records the
 * write time it saw, which is what both checks compare against.
 */
namespace BraraTia.SoundMaker.FileFormats
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Serialization;
    using BraraTia.SoundFoundation.Core.IO;
    using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;

    /// <summary>
    /// BankFileの一括管理クラスです。
    /// </summary>
    public class BankFileManagerCafe
    {
        private static BankFileManagerCafe InstanceInternal = new BankFileManagerCafe();

        /// <summary>
        /// Keys are full paths from PathUtility.GetFullPath, so different spellings that resolve to
        /// the same full path share one entry.
        /// </summary>
        private Dictionary<string, BankFileInfo> bankFiles = new Dictionary<string, BankFileInfo>();

        private BankFileManagerCafe()
        {
        }

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        public static BankFileManagerCafe Instance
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
        public BankFileInfo LoadFile(string filePath)
        {
            BankFileInfo info;

            string cachePath = PathUtility.GetFullPath(filePath);

            // A cached entry is reopened in place, so callers already holding this BankFileInfo
            // see the new contents. A new file is added to the cache only after it opens
            // successfully, so a path that fails on first open is not cached.
            if (this.bankFiles.ContainsKey(cachePath))
            {
                info = this.bankFiles[cachePath];
                System.DateTime lastModifiedTime = File.GetLastWriteTime(filePath);
                if (info.LastModifiedTime != lastModifiedTime)
                {
                    if (!info.Open(filePath))
                    {
                        // 開き直しに失敗した場合はキャッシュから消す
                        bankFiles.Remove(cachePath);
                        return null;
                    }
                }
            }
            else
            {
                info = new BankFileInfo();
                if (!info.Open(filePath))
                {
                    return null;
                }
                this.bankFiles[cachePath] = info;
            }

            return info;
        }

        /// <summary>
        /// すべてのBank情報をリロードします。
        /// </summary>
        public void Reload()
        {
            // The values are copied into a list because entries can be removed inside the loop,
            // which would otherwise break enumeration of the dictionary.
            foreach (var info in new List<BankFileInfo>(bankFiles.Values))
            {
                // ファイルの更新を確認
                var lastModifiedTime = File.GetLastWriteTime(info.FilePath);
                if (info.LastModifiedTime != lastModifiedTime)
                {
                    if (!info.Open(info.FilePath))
                    {
                        // 開き直しに失敗した場合はキャッシュから消す
                        bankFiles.Remove(PathUtility.GetFullPath(info.FilePath));
                    }
                }
            }
        }

        public class BankFileInfo
        {
            private System.DateTime lastModifiedTime;

            private string filePath;

            private XmlBankFile bank;

            public System.DateTime LastModifiedTime
            {
                get
                {
                    return this.lastModifiedTime;
                }
            }

            public string FilePath
            {
                get
                {
                    return this.filePath;
                }
            }

            /// <summary>
            /// BraraTiaIntermediate.XmlBank型へのアクセス手段を提供します。
            /// </summary>
            public XmlBankFile XmlBank
            {
                get { return this.bank; }
            }

            /// <summary>
            /// Bankファイルを開きます。
            /// </summary>
            /// <param name="filePath"></param>
            /// <returns>開けなかった場合は false を返します。</returns>
            public bool Open(string filePath)
            {
                try
                {
                    // The write time is taken before reading, so it is recorded even when reading
                    // then fails. filePath is set only after a successful read, so on failure
                    // FilePath keeps whatever an earlier successful Open stored.
                    this.lastModifiedTime = File.GetLastWriteTime(filePath);
                    using (var fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var serializer = new XmlSerializer(typeof(XmlBankFile));
                        this.bank = serializer.Deserialize(fileStream) as XmlBankFile;
                    }
                }
                catch
                {
                    return false;
                }
                this.filePath = filePath;
                return true;
            }
        }
    }
}
