/*
 * Keeps one shared ComponentConfigurationCafe, created when the type is first used; Initialize
 * does nothing, so components keep the parameters their own classes set.
 */
namespace BraraTia.SoundMaker.Framework.Projects
{
    /// <summary>
    /// Cafe 用のコンポーネント構成です。Cafe の要素は各クラスの既定のパラメータをそのまま使います。
    /// </summary>
    public class ComponentConfigurationCafe
    {
        private static readonly ComponentConfigurationCafe _instance = new ComponentConfigurationCafe();

        /// <summary>
        /// 唯一のインスタンスを取得します。
        /// </summary>
        public static ComponentConfigurationCafe Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 構成を初期化します。追加する構成はないため何もしません。
        /// </summary>
        public void Initialize()
        {
        }
    }
}
