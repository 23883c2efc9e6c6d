/*
 * A handle from BankServiceManager.OpenItem that gives up its share of the bank once. Close hands
 * the target back to the manager and then clears the manager field, so further Close calls do
 * nothing and never decrement the count twice.
 */
namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// BankServiceManager.OpenItem で開いたバンクへの参照です。使い終わったら Close します。
    /// </summary>
    public class BankServiceReference
    {
        private BankServiceManager _manager;

        internal BankServiceReference(BankServiceManager manager, BankService target)
        {
            _manager = manager;
            Target = target;
        }

        /// <summary>
        /// 参照しているバンクサービスを取得します。
        /// </summary>
        public BankService Target { get; }

        /// <summary>
        /// 参照を閉じます。最後の参照が閉じられるとバンクも閉じられます。
        /// </summary>
        public void Close()
        {
            if (_manager == null)
            {
                return;
            }

            _manager.Release(Target);
            _manager = null;
        }
    }
}
