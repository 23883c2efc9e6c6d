/*
 * Holds three lists of registered factories, readers and writers. They are typed as object, so any
 * kind of entry can be added. DocumentService filters them by interface and matches on
 * DocumentType. Each property returns the same live list, so callers register by adding to it.
 */
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>
    /// ドキュメントサービスのトレイトです。ファクトリ、リーダー、ライターを登録します。
    /// </summary>
    public class DocumentServiceTraits : IDocumentServiceTraits
    {
        private readonly List<object> _documentFactorys = new List<object>();
        private readonly List<object> _documentReaders = new List<object>();
        private readonly List<object> _documentWriters = new List<object>();

        /// <summary>
        /// ドキュメントのファクトリの一覧を取得します。
        /// </summary>
        public IList<object> DocumentFactorys
        {
            get { return _documentFactorys; }
        }

        /// <summary>
        /// ドキュメントのリーダーの一覧を取得します。
        /// </summary>
        public IList<object> DocumentReaders
        {
            get { return _documentReaders; }
        }

        /// <summary>
        /// ドキュメントのライターの一覧を取得します。
        /// </summary>
        public IList<object> DocumentWriters
        {
            get { return _documentWriters; }
        }
    }
}
