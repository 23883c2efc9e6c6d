namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// アプリケーション設定の基底クラスです。
    /// </summary>
    public abstract class AppConfiguration
    {
        private static bool _enabledAAC;

        /// <summary>
        /// プラットフォーム名とバージョンを指定してインスタンスを初期化します。
        /// </summary>
        protected AppConfiguration(string platform, string version)
        {
        }

        /// <summary>
        /// AAC ファイルを扱えるかどうかを取得します。
        /// </summary>
        public static bool EnabledAAC
        {
            get { return _enabledAAC; }
        }

        /// <summary>
        /// AAC ファイルを扱えるかどうかを派生クラスから設定します。
        /// </summary>
        protected static bool EnabledAACInternal
        {
            set { _enabledAAC = value; }
        }

        /// <summary>
        /// 設定ファイルのルート要素名を取得します。
        /// </summary>
        protected abstract string RootElementName { get; }
    }
}
