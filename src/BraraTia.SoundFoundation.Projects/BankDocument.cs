using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// バンクファイル (.fbnk) のドキュメントです。
    /// </summary>
    public class BankDocument : Document
    {
        /// <summary>
        /// バンクの要素を取得します。子は Instrument です。
        /// </summary>
        public Component Bank { get; } = new Component();
    }
}
