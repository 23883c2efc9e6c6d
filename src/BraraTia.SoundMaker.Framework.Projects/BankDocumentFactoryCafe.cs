/*
 * Produces a new, empty BankDocument on each Create call, and DocumentType reports BankDocument,
 * the same type Create returns.
 */
using System;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// 空のバンクドキュメント (BankDocument) を作るファクトリです。
    /// </summary>
    public class BankDocumentFactoryCafe : IDocumentFactory
    {
        /// <summary>
        /// 作成するドキュメントの型を取得します。
        /// </summary>
        public Type DocumentType
        {
            get { return typeof(BankDocument); }
        }

        /// <summary>
        /// 空のドキュメントを作成します。
        /// </summary>
        public Document Create()
        {
            return new BankDocument();
        }
    }
}
