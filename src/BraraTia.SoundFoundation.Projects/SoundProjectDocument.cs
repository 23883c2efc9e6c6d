using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドプロジェクトファイル (.fspj) のドキュメントです。
    /// </summary>
    public class SoundProjectDocument : Document
    {
        /// <summary>
        /// プロジェクトの要素を取得します。子はサウンドセットの項目 (名前とパラメータ "FilePath") です。
        /// </summary>
        public Component Project { get; } = new Component();
    }
}
