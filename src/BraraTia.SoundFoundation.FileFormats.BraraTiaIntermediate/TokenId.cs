namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    /// <summary>
    /// テキストシーケンスのトークンの種類です。
    /// </summary>
    public enum TokenId
    {
        /// <summary>
        /// ファイルの終わり (インクルード元も含めてすべて読み終えた) です。
        /// </summary>
        END_OF_FILE,

        /// <summary>
        /// 行の終わりです。
        /// </summary>
        END_OF_LINE,

        /// <summary>
        /// 名前 (コマンド、音名、ラベル) です。
        /// </summary>
        SYMBOL,

        /// <summary>
        /// 数値です。
        /// </summary>
        NUMBER,

        /// <summary>
        /// ラベルの終わりのコロンです。
        /// </summary>
        COLON,

        /// <summary>
        /// 引数を区切るカンマです。
        /// </summary>
        COMMA,
    }
}
