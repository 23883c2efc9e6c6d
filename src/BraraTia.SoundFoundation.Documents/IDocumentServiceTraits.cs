using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>
    /// ドキュメントサービスが使うファクトリ、リーダー、ライターの一覧です。
    /// </summary>
    public interface IDocumentServiceTraits
    {
        /// <summary>
        /// ドキュメントのファクトリ (IDocumentFactory) の一覧を取得します。
        /// </summary>
        IList<object> DocumentFactorys { get; }

        /// <summary>
        /// ドキュメントのリーダー (IDocumentReader) の一覧を取得します。
        /// </summary>
        IList<object> DocumentReaders { get; }

        /// <summary>
        /// ドキュメントのライターの一覧を取得します。
        /// </summary>
        IList<object> DocumentWriters { get; }
    }
}
