using System.IO;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// サウンド (ストリーム、ウェーブ、シーケンス) の基底クラスです。
    /// </summary>
    public class Sound : Component
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public Sound()
        {
            Parameters["Volume"] = 127;
        }

        /// <summary>
        /// 音量 (パラメータ "Volume"、0～127) を取得または設定します。
        /// </summary>
        public int Volume
        {
            get { return (int)Parameters["Volume"]; }
            set { Parameters["Volume"] = value; }
        }

        /// <summary>
        /// サウンドが参照する波形ファイルの情報をファイルから更新します。
        /// </summary>
        public virtual void UpdateWaveFile()
        {
        }

        /// <summary>
        /// ファイルがなければファイル名つきの FileNotFoundException を投げます。
        /// </summary>
        protected static void EnsureFileExists(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("File not found: " + filePath, filePath);
            }
        }
    }
}
