using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドセットファイル (.fsst) のドキュメントです。
    /// </summary>
    public class SoundSetDocument : Document
    {
        /// <summary>
        /// サウンドセットの要素を取得します。子はストリームサウンド、ウェーブサウンドセット、
        /// シーケンスサウンドセット、サウンドセットバンクです。
        /// </summary>
        public Component SoundSet { get; } = new Component();
    }
}
