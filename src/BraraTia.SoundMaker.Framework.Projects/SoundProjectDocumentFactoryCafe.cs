/*
 * Produces a new, empty SoundProjectDocument on each Create call, and DocumentType reports
 * SoundProjectDocument, the same type Create returns, so the two always match.
 */
using System;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// 空のサウンドプロジェクトドキュメント (SoundProjectDocument) を作るファクトリです。
    /// </summary>
    public class SoundProjectDocumentFactoryCafe : IDocumentFactory
    {
        /// <summary>
        /// 作成するドキュメントの型を取得します。
        /// </summary>
        public Type DocumentType
        {
            get { return typeof(SoundProjectDocument); }
        }

        /// <summary>
        /// 空のドキュメントを作成します。
        /// </summary>
        public Document Create()
        {
            return new SoundProjectDocument();
        }
    }
}
