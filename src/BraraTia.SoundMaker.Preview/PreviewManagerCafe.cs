using System.Windows.Forms;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// プレビュー全体で共有するもの(UI スレッドへの受け渡し先、プレビュープレイヤマネージャ)を保持するクラス
    /// </summary>
    public class PreviewManagerCafe
    {
        private static readonly PreviewManagerCafe _instance = new PreviewManagerCafe();

        /// <summary>
        /// 唯一のインスタンスを取得する
        /// </summary>
        public static PreviewManagerCafe Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// UI スレッドで処理を行うためのコントロール(ホストが設定する。null なら呼び出したスレッドで処理する)
        /// </summary>
        public Control InvokeControl { get; set; }

        /// <summary>
        /// プレビュープレイヤマネージャ(ホストが設定する)
        /// </summary>
        public PreviewPlayerManagerCafe PreviewPlayerManager { get; set; }
    }
}
