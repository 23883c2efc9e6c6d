/*
 * Creates BankCount bank slots at construction, with indexes 0 through 3, gives each a
 * back-reference to this manager and exposes them as a collection.
 */
namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビュー用のバンクスロット (PreviewBankCafe) を持つクラスです。
    /// </summary>
    public class PreviewBankManagerCafe
    {
        /// <summary>
        /// バンクスロットの数です。
        /// </summary>
        public const int BankCount = 4;

        private readonly PreviewBankCollectionCafe _items = new PreviewBankCollectionCafe();

        /// <summary>
        /// BankCount 個の空のバンクスロットを持つインスタンスを初期化します。
        /// </summary>
        public PreviewBankManagerCafe()
        {
            // The uint counter matches the slot index parameter, so the slots get 0, 1, 2 and 3.
            for (uint index = 0; index < BankCount; index++)
            {
                _items.Add(new PreviewBankCafe(this, index));
            }
        }

        /// <summary>
        /// バンクスロットを取得します。
        /// </summary>
        public PreviewBankCollectionCafe Items
        {
            get { return _items; }
        }
    }
}
