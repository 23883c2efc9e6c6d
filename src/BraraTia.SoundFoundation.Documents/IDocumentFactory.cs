using System;

namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>
    /// 空のドキュメントを作成するファクトリです。
    /// </summary>
    public interface IDocumentFactory
    {
        /// <summary>
        /// 作成するドキュメントの型を取得します。
        /// </summary>
        Type DocumentType { get; }

        /// <summary>
        /// 空のドキュメントを作成します。
        /// </summary>
        Document Create();
    }
}
