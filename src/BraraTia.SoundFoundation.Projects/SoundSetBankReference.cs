/*
 * Gives one bank slot a view onto a single key of its owner's parameter dictionary, so every read
 * and write goes straight to that key and nothing is stored in this object.
 */
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// シーケンスサウンドのバンクスロットです。参照先のサウンドセットバンク名を
    /// シーケンスサウンドのパラメータ "SoundSetBank0"～"SoundSetBank3" に持ちます。
    /// </summary>
    public class SoundSetBankReference
    {
        private readonly IParameterDictionary _parameters;
        private readonly string _key;

        internal SoundSetBankReference(IParameterDictionary parameters, string key)
        {
            _parameters = parameters;
            _key = key;
        }

        /// <summary>
        /// 参照先のサウンドセットバンク名を取得または設定します。空文字列は未使用を表します。
        /// </summary>
        public string TargetName
        {
            get { return (string)_parameters[_key]; }
            // A null assignment is stored as an empty string, which marks the slot as unused.
            set { _parameters[_key] = value ?? string.Empty; }
        }
    }
}
