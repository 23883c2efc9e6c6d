/*
 * Base for project elements that keep every value in a ParameterDictionary and form a tree through
 * an observable Children collection. A CollectionChanged handler sets Parent on each added child
 * and clears it on each removed one, so Parent follows Children without callers setting it.
 * Descendants walks the tree depth-first in pre-order, which SequenceSound uses to search from the
 * root.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// プロジェクトを構成する要素の基底クラスです。値はすべて Parameters に名前で持ちます。
    /// </summary>
    public class Component
    {
        private readonly ParameterDictionary _parameters = new ParameterDictionary();
        private readonly ObservableCollection<Component> _children = new ObservableCollection<Component>();

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public Component()
        {
            // The defaults are stored here so the Name and IsEnabled getters find their keys
            // before any set.
            _parameters["Name"] = string.Empty;
            _parameters["IsEnabled"] = true;
            _children.CollectionChanged += OnChildrenChanged;
        }

        /// <summary>
        /// 親の要素を取得します。Children に加えられると設定されます。
        /// </summary>
        public Component Parent { get; private set; }

        /// <summary>
        /// 名前 (パラメータ "Name") を取得または設定します。
        /// </summary>
        public string Name
        {
            get { return (string)_parameters["Name"]; }
            // null becomes an empty string, so Name never reads back null after a set through this
            // property.
            set { _parameters["Name"] = value ?? string.Empty; }
        }

        /// <summary>
        /// 有効かどうか (パラメータ "IsEnabled") を取得または設定します。
        /// </summary>
        public bool IsEnabled
        {
            // Convert.ToBoolean also accepts values written straight into Parameters in other
            // forms, such as the string "True".
            get { return Convert.ToBoolean(_parameters["IsEnabled"]); }
            set { _parameters["IsEnabled"] = value; }
        }

        /// <summary>
        /// パラメータの辞書を取得します。
        /// </summary>
        public IParameterDictionary Parameters
        {
            get { return _parameters; }
        }

        /// <summary>
        /// 子の要素を取得します。
        /// </summary>
        public ObservableCollection<Component> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// 自身を除く子孫の要素を文書の順に列挙します。
        /// </summary>
        internal IEnumerable<Component> Descendants()
        {
            foreach (var child in _children)
            {
                yield return child;

                // Each child comes before its own subtree. For example, children A (with child A1)
                // and B yield A, A1, B.
                foreach (var descendant in child.Descendants())
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// Old items are handled before new ones, so a Replace that puts back the same child still
        /// leaves its Parent set.
        /// </summary>
        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Component item in e.OldItems)
                {
                    item.Parent = null;
                }
            }

            if (e.NewItems != null)
            {
                foreach (Component item in e.NewItems)
                {
                    item.Parent = this;
                }
            }
        }
    }
}
