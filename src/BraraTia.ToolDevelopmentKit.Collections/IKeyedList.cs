using System.Collections.Generic;

namespace BraraTia.ToolDevelopmentKit.Collections
{
    /// <summary>
    /// キーでも要素を引けるリストのインターフェイスです。
    /// </summary>
    public interface IKeyedList<TKey, TValue> : IList<TValue>
    {
        /// <summary>
        /// キーで要素を取得します。
        /// </summary>
        TValue this[TKey key] { get; }

        /// <summary>
        /// キーの要素があるかを取得します。
        /// </summary>
        bool Contains(TKey key);
    }
}
