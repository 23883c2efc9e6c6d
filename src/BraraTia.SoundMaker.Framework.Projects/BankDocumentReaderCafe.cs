/*
 * Fills a BankDocument from a bank XML file. The base class deserializes it, and the Body/Bank
 * element must be present. Each item becomes an Instrument with its name and parameters copied by
 * ReadComponent, and it is appended to the bank in file order.
 */
using System;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// バンクファイル (.fbnk) を読み込むリーダーです。インストルメントだけを要素にします。
    /// </summary>
    public class BankDocumentReaderCafe : XmlDocumentReaderCafe
    {
        /// <summary>
        /// 読み込めるドキュメントの型 (BankDocument) を取得します。
        /// </summary>
        public override Type DocumentType
        {
            get { return typeof(BankDocument); }
        }

        /// <summary>
        /// バンクのインストルメントを読み込みます。
        /// </summary>
        public override void Read(Document document)
        {
            var file = Deserialize<XmlBankFile>(document.FilePath);
            // A file lacking Body or Bank fails with an InvalidDataException that names the file,
            // before any instrument is added.
            if (file.Body == null || file.Body.Bank == null)
            {
                throw MissingElement(document.FilePath, "Body/Bank");
            }

            // The foreach casts every item to XmlInstrument, so an item of another type throws
            // InvalidCastException.
            foreach (XmlInstrument item in file.Body.Bank.Items)
            {
                var instrument = new Instrument();
                ReadComponent(instrument, item, document.FilePath);
                ((BankDocument)document).Bank.Children.Add(instrument);
            }
        }
    }
}
