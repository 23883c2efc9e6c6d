/*
 * Opens a document of a requested type from a file. The path is made absolute and checked to
 * exist. The first registered factory and the first registered reader whose DocumentType equals
 * that type are then picked from the traits. The factory creates an empty document, its FilePath
 * is set, and the reader fills it. The traits' lists are read on every call, so factories and
 * readers added after construction are also found.
 */
using System;
using System.IO;
using System.Linq;

namespace BraraTia.SoundFoundation.Documents
{
    /// <summary>
    /// 登録されたファクトリとリーダーでドキュメントをファイルから開くサービスです。
    /// </summary>
    public class DocumentService
    {
        private readonly IDocumentServiceTraits _traits;

        /// <summary>
        /// トレイトを指定してインスタンスを初期化します。
        /// </summary>
        public DocumentService(IDocumentServiceTraits traits)
        {
            if (traits == null)
            {
                throw new ArgumentNullException("traits");
            }

            _traits = traits;
        }

        /// <summary>
        /// 指定した型のドキュメントをファイルから開きます。
        /// ファイルがなければ FileNotFoundException、読めなければ InvalidDataException を投げます。
        /// </summary>
        public TDocument OpenDocument<TDocument>(string filePath)
            where TDocument : Document
        {
            var fullPath = Path.GetFullPath(filePath);
            if (!File.Exists(fullPath))
            {
                throw new FileNotFoundException("File not found: " + fullPath, fullPath);
            }

            // OfType skips entries that do not implement the interface. When several entries
            // match, the earliest one in the list wins.
            var factory = _traits.DocumentFactorys.OfType<IDocumentFactory>()
                .FirstOrDefault(item => item.DocumentType == typeof(TDocument));
            var reader = _traits.DocumentReaders.OfType<IDocumentReader>()
                .FirstOrDefault(item => item.DocumentType == typeof(TDocument));
            if (factory == null || reader == null)
            {
                throw new InvalidOperationException("No document factory or reader for " + typeof(TDocument).Name + ".");
            }

            // The cast throws InvalidCastException if the factory returns another type. FilePath
            // is assigned before Read because Read receives nothing but the document.
            var document = (TDocument)factory.Create();
            document.FilePath = fullPath;
            reader.Read(document);
            return document;
        }
    }
}
