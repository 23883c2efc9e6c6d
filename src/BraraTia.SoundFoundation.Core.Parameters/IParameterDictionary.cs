using System;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// 名前で値を読み書きするパラメータの辞書です。値が変わると ParameterValueChanged を発行します。
    /// </summary>
    public interface IParameterDictionary
    {
        /// <summary>
        /// パラメータの値が変更 (追加・削除を含む) されると発生します。sender は辞書自身です。
        /// </summary>
        event EventHandler<ParameterEventArgs> ParameterValueChanged;

        /// <summary>
        /// パラメータの値を取得または設定します。ないパラメータは null を返し、設定すると追加します。
        /// </summary>
        object this[string key] { get; set; }

        /// <summary>
        /// 指定した名前のパラメータがあるかどうかを調べます。
        /// </summary>
        bool ContainsKey(string key);

        /// <summary>
        /// 指定した名前のパラメータを削除します。
        /// </summary>
        bool Remove(string key);
    }
}
