namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンドセットバンクです。バンクファイル (.fbnk) を指します。
    /// </summary>
    public class SoundSetBank : Component
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public SoundSetBank()
        {
            Parameters["FilePath"] = string.Empty;
        }

        /// <summary>
        /// バンクファイルの絶対パス (パラメータ "FilePath") を取得または設定します。
        /// </summary>
        public string FilePath
        {
            get { return (string)Parameters["FilePath"]; }
            set { Parameters["FilePath"] = value; }
        }
    }
}
