using System;

namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>
    /// ファイルからドキュメントを読み込むリーダーです。
    /// </summary>
    public interface IDocumentReader
    {
        /// <summary>
        /// 読み込めるドキュメントの型を取得します。
        /// </summary>
        Type DocumentType { get; }

        /// <summary>
        /// document.FilePath のファイルを document に読み込みます。
        /// </summary>
        void Read(Document document);
    }
}
