/*
 * Wraps an opened BankDocument and exposes its file path and the Instrument children of its bank.
 * Only direct children of the bank count, and other kinds are filtered out. Instruments is
 * evaluated against the document each time it is enumerated, so it reflects later changes.
 */
using System.Collections.Generic;
using System.Linq;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// 開いたバンクのインストルメントを提供するサービスです。
    /// </summary>
    public class BankService
    {
        private readonly BankDocument _document;

        internal BankService(BankDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// バンクファイルの絶対パスを取得します。
        /// </summary>
        public string FilePath
        {
            get { return _document.FilePath; }
        }

        /// <summary>
        /// バンクのインストルメントを文書の順に取得します。
        /// </summary>
        public IEnumerable<Instrument> Instruments
        {
            get { return _document.Bank.Children.OfType<Instrument>(); }
        }
    }
}
