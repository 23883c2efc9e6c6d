/*
 * Fills a SoundProjectDocument from a project XML file. After Body/SoundProject is checked, each
 * sound set entry becomes a plain Component carrying its name and parameters. That Component is
 * added to the project's children in file order. Only the entries are read; the sound set files
 * they point to are not opened.
 */
using System;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// サウンドプロジェクトファイル (.fspj) を読み込むリーダーです。
    /// </summary>
    public class SoundProjectDocumentReaderCafe : XmlDocumentReaderCafe
    {
        /// <summary>
        /// 読み込めるドキュメントの型 (SoundProjectDocument) を取得します。
        /// </summary>
        public override Type DocumentType
        {
            get { return typeof(SoundProjectDocument); }
        }

        /// <summary>
        /// プロジェクトのサウンドセットの項目を読み込みます。サウンドセットファイル自体は読みません。
        /// </summary>
        public override void Read(Document document)
        {
            var projectDocument = (SoundProjectDocument)document;
            var file = Deserialize<XmlSoundProjectFile>(document.FilePath);
            if (file.Body == null || file.Body.SoundProject == null)
            {
                throw MissingElement(document.FilePath, "Body/SoundProject");
            }

            foreach (XmlProjectSoundSet item in file.Body.SoundProject.Items)
            {
                var soundSet = new Component();
                ReadComponent(soundSet, item, document.FilePath);
                // ReadComponent has already made FilePath absolute; a missing, empty or non-string
                // FilePath makes the as-cast give null or empty, and the whole read fails with the
                // sound set's name in the message.
                if (string.IsNullOrEmpty(soundSet.Parameters["FilePath"] as string))
                {
                    throw MissingElement(document.FilePath, "FilePath of the sound set \"" + item.Name + "\"");
                }

                projectDocument.Project.Children.Add(soundSet);
            }
        }
    }
}
