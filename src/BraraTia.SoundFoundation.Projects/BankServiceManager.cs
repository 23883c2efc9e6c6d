/*
 * Shares one BankService per bank file by counting references. OpenItem keys services by full
 * path, loads the document through DocumentService only on the first open, and increments the
 * count. Release, reached through BankServiceReference.Close, decrements the count and drops the
 * service when it reaches zero. The next OpenItem for that path then loads the file again.
 */
using System.Collections.Generic;
using System.IO;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// バンクファイルを参照の数を数えて開いておくサービスです。
    /// </summary>
    public class BankServiceManager
    {
        private readonly DocumentService _documentService;
        private readonly Dictionary<string, BankService> _services = new Dictionary<string, BankService>();
        private readonly Dictionary<BankService, int> _referenceCounts = new Dictionary<BankService, int>();

        /// <summary>
        /// ドキュメントサービスと中間ファイルのトレイト (ファイルの種類は型で決まるため使いません) を指定してインスタンスを初期化します。
        /// </summary>
        public BankServiceManager(DocumentService documentService, SoundIntermediateOutputTraits traits)
        {
            _documentService = documentService;
        }

        /// <summary>
        /// バンクファイルを開き (開いていれば共有し)、その参照を返します。
        /// </summary>
        public BankServiceReference OpenItem(string filePath)
        {
            var fullPath = Path.GetFullPath(filePath);

            BankService service;
            if (!_services.TryGetValue(fullPath, out service))
            {
                // If loading throws, nothing is added, so a later OpenItem tries again.
                service = new BankService(_documentService.OpenDocument<BankDocument>(fullPath));
                _services.Add(fullPath, service);
                _referenceCounts.Add(service, 0);
            }

            _referenceCounts[service]++;
            return new BankServiceReference(this, service);
        }

        internal void Release(BankService service)
        {
            if (--_referenceCounts[service] > 0)
            {
                return;
            }

            _referenceCounts.Remove(service);
            // FilePath is the full path set by DocumentService.OpenDocument, so it matches the key
            // added in OpenItem.
            _services.Remove(service.FilePath);
        }
    }
}
