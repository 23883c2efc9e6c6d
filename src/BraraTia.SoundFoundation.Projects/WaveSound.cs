namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// ウェーブサウンドです。ウェーブサウンドセットの子として 1 つの波形ファイルを指します。
    /// </summary>
    public class WaveSound : Sound
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public WaveSound()
        {
            Parameters["FilePath"] = string.Empty;
        }

        /// <summary>
        /// 波形ファイルの絶対パス (パラメータ "FilePath") を取得または設定します。
        /// </summary>
        public string FilePath
        {
            get { return (string)Parameters["FilePath"]; }
            set { Parameters["FilePath"] = value; }
        }

        /// <summary>
        /// 波形ファイルがあることを確かめます。
        /// </summary>
        public override void UpdateWaveFile()
        {
            EnsureFileExists(FilePath);
        }
    }
}
