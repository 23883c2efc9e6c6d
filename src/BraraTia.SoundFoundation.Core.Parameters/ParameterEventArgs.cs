using System;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// パラメータの変更を通知するイベントのデータです。
    /// </summary>
    public class ParameterEventArgs : EventArgs
    {
        /// <summary>
        /// 変更されたパラメータの名前を指定してインスタンスを初期化します。
        /// </summary>
        public ParameterEventArgs(string key)
        {
            Key = key;
        }

        /// <summary>
        /// 変更されたパラメータの名前を取得します。
        /// </summary>
        public string Key { get; }
    }
}
