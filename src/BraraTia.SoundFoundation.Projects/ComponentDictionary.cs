/*
 * Indexes components by Name and keeps every component sharing a name in insertion order. Unnamed
 * components are skipped, and null or empty names are never found.
 */
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// プロジェクトの要素を名前で引く辞書です。1 つの名前に複数の要素が対応することがあります。
    /// </summary>
    public class ComponentDictionary
    {
        private readonly Dictionary<string, List<Component>> _components = new Dictionary<string, List<Component>>();

        /// <summary>
        /// 要素を名前で登録します。名前のない要素は登録しません。
        /// </summary>
        internal void Add(Component component)
        {
            if (string.IsNullOrEmpty(component.Name))
            {
                return;
            }

            List<Component> list;
            // The default string comparer is used, so names are case-sensitive.
            if (!_components.TryGetValue(component.Name, out list))
            {
                list = new List<Component>();
                _components.Add(component.Name, list);
            }

            list.Add(component);
        }

        /// <summary>
        /// 指定した名前の要素があるかどうかを調べます。
        /// </summary>
        public bool Contains(string name)
        {
            return !string.IsNullOrEmpty(name) && _components.ContainsKey(name);
        }

        /// <summary>
        /// 指定した名前の要素を取得します。ない場合は空の配列です。
        /// </summary>
        public Component[] this[string name]
        {
            // A new array is returned on each call, so changing it leaves the dictionary
            // untouched. The name is read at Add time, so a component renamed later stays under
            // its old key.
            get { return Contains(name) ? _components[name].ToArray() : new Component[0]; }
        }
    }
}
