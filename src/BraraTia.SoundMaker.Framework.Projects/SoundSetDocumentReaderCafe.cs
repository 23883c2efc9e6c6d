/*
 * Reads a sound set XML file into the SoundSetDocument's component tree. After Body/SoundSet is
 * checked, ReadItems walks the elements depth first. For each element it gets a component from the
 * factory given to the constructor, copies the name and parameters, and attaches it to its parent.
 * It then recurses into the element's children, which GetItems supplies.
 */
using System;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// サウンドセットファイル (.fsst) を読み込むリーダーです。要素はコンポーネントファクトリで作ります。
    /// </summary>
    public class SoundSetDocumentReaderCafe : XmlDocumentReaderCafe
    {
        private readonly SoundSetComponentFactoryCafe _componentFactory;

        /// <summary>
        /// コンポーネントファクトリを指定してインスタンスを初期化します。
        /// </summary>
        public SoundSetDocumentReaderCafe(SoundSetComponentFactoryCafe componentFactory)
        {
            _componentFactory = componentFactory;
        }

        /// <summary>
        /// 読み込めるドキュメントの型 (SoundSetDocument) を取得します。
        /// </summary>
        public override Type DocumentType
        {
            get { return typeof(SoundSetDocument); }
        }

        /// <summary>
        /// サウンドセットの要素を文書の順に読み込みます。
        /// </summary>
        public override void Read(Document document)
        {
            var file = Deserialize<XmlSoundSetFile>(document.FilePath);
            if (file.Body == null || file.Body.SoundSet == null)
            {
                throw MissingElement(document.FilePath, "Body/SoundSet");
            }

            ReadItems(((SoundSetDocument)document).SoundSet, file.Body.SoundSet.Items, document.FilePath);
        }

        /// <summary>
        /// Each component is added to its parent before its own children are read, so siblings keep
        /// file order at every level.
        /// </summary>
        private void ReadItems(Component parent, object[] items, string filePath)
        {
            foreach (XmlComponent item in items)
            {
                var component = _componentFactory.Create(item);
                ReadComponent(component, item, filePath);
                parent.Children.Add(component);
                // Recursion stops at elements for which GetItems returns an empty array.
                ReadItems(component, GetItems(item), filePath);
            }
        }

        /// <summary>
        /// Only stream sounds, wave sound sets and sequence sound sets carry child items; every
        /// other element, including a single wave or sequence sound, gets an empty array.
        /// </summary>
        private static object[] GetItems(XmlComponent item)
        {
            switch (item)
            {
                case XmlStreamSound streamSound: return streamSound.Items;
                case XmlWaveSoundSet waveSoundSet: return waveSoundSet.Items;
                case XmlSequenceSoundSet sequenceSoundSet: return sequenceSoundSet.Items;
                default: return new object[0];
            }
        }
    }
}
