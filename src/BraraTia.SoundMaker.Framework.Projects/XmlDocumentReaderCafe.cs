/*
 * Base for the XML document readers. A derived reader loads its file with Deserialize, rejects a
 * missing body element with MissingElement, and copies each element onto a component with
 * ReadComponent. ReadComponent converts each parameter's text to the type of the value the
 * component already holds. Parse and conversion failures caught here become InvalidDataException
 * naming the file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// 中間ファイル (XML) を読み込む Cafe 用ドキュメントリーダーの基底クラスです。
    /// </summary>
    public abstract class XmlDocumentReaderCafe : IDocumentReader
    {
        /// <summary>
        /// 読み込めるドキュメントの型を取得します。
        /// </summary>
        public abstract Type DocumentType { get; }

        /// <summary>
        /// document.FilePath のファイルを document に読み込みます。
        /// </summary>
        public abstract void Read(Document document);

        /// <summary>
        /// XML ファイルを読み込みます。読めなければファイル名と理由つきの InvalidDataException を投げます。
        /// </summary>
        protected static T Deserialize<T>(string filePath)
            where T : class
        {
            try
            {
                using (var stream = File.OpenRead(filePath))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (InvalidOperationException ex)
            {
                // XmlSerializer puts the document position in the outer message and the cause in
                // the inner exception, so both are joined into one reason.
                var reason = ex.InnerException != null ? ex.Message + " " + ex.InnerException.Message : ex.Message;
                throw new InvalidDataException(filePath + ": " + reason, ex);
            }
        }

        /// <summary>
        /// 必須の要素がないときにファイル名つきの InvalidDataException を作ります。
        /// </summary>
        protected static InvalidDataException MissingElement(string filePath, string elementName)
        {
            return new InvalidDataException(filePath + ": the element " + elementName + " is missing.");
        }

        /// <summary>
        /// XML の要素の名前とパラメータを要素に写します。パラメータは既定値の型に変換し、
        /// "FilePath" はファイルのフォルダからの相対パスとして絶対パスにします。
        /// </summary>
        protected static void ReadComponent(Component component, XmlComponent xml, string filePath)
        {
            component.Name = xml.Name;

            foreach (var parameter in xml.Parameters)
            {
                // The value already on the component sets the target type; a parameter whose
                // current value is null is kept as plain text.
                var defaultValue = component.Parameters[parameter.Name];
                try
                {
                    // Enum.Parse rejects an unknown name with ArgumentException, and
                    // Convert.ChangeType rejects "abc" for an int with FormatException and
                    // "99999999999" with OverflowException; each is rewrapped with the parameter,
                    // its raw value and the target type.
                    component.Parameters[parameter.Name] = ConvertValue(parameter, defaultValue, filePath);
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException)
                {
                    throw new InvalidDataException(string.Format(
                        "{0}: the parameter {1}=\"{2}\" of \"{3}\" is not a valid {4}.",
                        filePath, parameter.Name, parameter.XmlValue, xml.Name, defaultValue != null ? defaultValue.GetType().Name : "path"), ex);
                }
            }
        }

        private static object ConvertValue(XmlParameter parameter, object defaultValue, string filePath)
        {
            var text = parameter.XmlValue ?? string.Empty;

            // FilePath is handled before any type check, so a non-empty value is never converted;
            // an empty one falls through and stays empty.
            if (parameter.Name == "FilePath" && text.Length > 0)
            {
                // Example: file C:\proj\a.fspj with "sets\b.fsst" gives C:\proj\sets\b.fsst, and
                // "..\b.fsst" gives C:\b.fsst; absolute text is kept.
                return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(filePath), text));
            }

            if (defaultValue == null)
            {
                return text;
            }

            if (defaultValue is Enum)
            {
                return Enum.Parse(defaultValue.GetType(), text);
            }

            // InvariantCulture makes "1.5" parse the same under every machine locale.
            return Convert.ChangeType(text, defaultValue.GetType(), CultureInfo.InvariantCulture);
        }
    }
}
