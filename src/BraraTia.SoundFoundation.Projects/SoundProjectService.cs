/*
 * Loads a sound project and exposes its sounds and named elements. Open reads the project
 * document, then opens the file named by each child's "FilePath" and moves that file's items under
 * the child. It then indexes every descendant into a new ComponentDictionary. Only after all of
 * that are the tree and the dictionary swapped in. The three sound properties walk whichever tree
 * is current when they are read.
 */
using System.Collections.Generic;
using System.Linq;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドプロジェクトを開き、そのサウンドと要素を提供するサービスです。
    /// </summary>
    public class SoundProjectService
    {
        private readonly DocumentService _documentService;
        private Component _project = new Component();
        private ComponentDictionary _componentDictionary = new ComponentDictionary();

        /// <summary>
        /// ドキュメントサービスと中間ファイルのトレイト (ファイルの種類は型で決まるため使いません) を指定してインスタンスを初期化します。
        /// </summary>
        public SoundProjectService(DocumentService documentService, SoundIntermediateOutputTraits traits)
        {
            _documentService = documentService;
        }

        /// <summary>
        /// 開いているプロジェクトの要素を名前で引く辞書を取得します。
        /// </summary>
        public ComponentDictionary ComponentDictionary
        {
            get { return _componentDictionary; }
        }

        /// <summary>
        /// すべてのストリームサウンドを文書の順に取得します。
        /// </summary>
        public IEnumerable<StreamSound> StreamSounds
        {
            // Descendants() runs on the tree held when the property is read, so a sequence taken
            // before a later Open keeps walking the older project.
            get { return _project.Descendants().OfType<StreamSound>(); }
        }

        /// <summary>
        /// すべてのウェーブサウンドを文書の順に取得します。
        /// </summary>
        public IEnumerable<WaveSound> WaveSounds
        {
            get { return _project.Descendants().OfType<WaveSound>(); }
        }

        /// <summary>
        /// すべてのシーケンスサウンドを文書の順に取得します。
        /// </summary>
        public IEnumerable<SequenceSound> SequenceSounds
        {
            get { return _project.Descendants().OfType<SequenceSound>(); }
        }

        /// <summary>
        /// プロジェクトファイルと、それが指すサウンドセットファイルを開きます。
        /// 開いていたプロジェクトは置き換えられます。
        /// </summary>
        public void Open(string filePath)
        {
            var projectDocument = _documentService.OpenDocument<SoundProjectDocument>(filePath);
            var project = projectDocument.Project;

            foreach (var soundSet in project.Children)
            {
                // Each direct child of the project is treated as a sound set entry whose
                // "FilePath" parameter names the sound set file to open.
                var soundSetPath = (string)soundSet.Parameters["FilePath"];
                var soundSetDocument = _documentService.OpenDocument<SoundSetDocument>(soundSetPath);

                // サウンドセットファイルの要素をプロジェクトのサウンドセット項目の下に移します。
                var items = soundSetDocument.SoundSet.Children;
                // Removing index 0 before adding means an item is never in both lists at once, and
                // the loop ends when the document's list is empty.
                while (items.Count > 0)
                {
                    var item = items[0];
                    items.RemoveAt(0);
                    soundSet.Children.Add(item);
                }
            }

            // Because the dictionary is built locally and both fields are assigned only at the
            // end, an exception from any OpenDocument call leaves the previous project and
            // dictionary in place.
            var dictionary = new ComponentDictionary();
            foreach (var component in project.Descendants())
            {
                dictionary.Add(component);
            }

            _project = project;
            _componentDictionary = dictionary;
        }
    }
}
