/*
 * A string-keyed store of object values that raises ParameterValueChanged with the changed key on
 * every add, real change and removal. It raises nothing when a value is set to an equal one or
 * when a missing key is removed.
 */
using System;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// IParameterDictionary の実装です。値が変わったときだけ自身を sender にして通知します。
    /// </summary>
    public class ParameterDictionary : IParameterDictionary
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// パラメータの値が変更 (追加・削除を含む) されると発生します。
        /// </summary>
        public event EventHandler<ParameterEventArgs> ParameterValueChanged;

        /// <summary>
        /// パラメータの値を取得または設定します。
        /// </summary>
        public object this[string key]
        {
            get
            {
                object value;
                // A missing key yields null, the same as a stored null; ContainsKey tells the two
                // apart.
                _values.TryGetValue(key, out value);
                return value;
            }
            set
            {
                object oldValue;
                // object.Equals uses the value's own equality, so setting 5 again after 5 raises
                // nothing; a new key always raises, even with a null value.
                if (_values.TryGetValue(key, out oldValue) && Equals(oldValue, value))
                {
                    return;
                }

                _values[key] = value;
                OnParameterValueChanged(key);
            }
        }

        /// <summary>
        /// 指定した名前のパラメータがあるかどうかを調べます。
        /// </summary>
        public bool ContainsKey(string key)
        {
            return _values.ContainsKey(key);
        }

        /// <summary>
        /// 指定した名前のパラメータを削除します。
        /// </summary>
        public bool Remove(string key)
        {
            if (!_values.Remove(key))
            {
                return false;
            }

            OnParameterValueChanged(key);
            return true;
        }

        private void OnParameterValueChanged(string key)
        {
            // Handlers run synchronously on the thread that called the setter or Remove, after the
            // dictionary has already been updated.
            ParameterValueChanged?.Invoke(this, new ParameterEventArgs(key));
        }
    }
}
