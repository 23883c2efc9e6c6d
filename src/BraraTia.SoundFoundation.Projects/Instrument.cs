namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// バンクのインストルメントです。
    /// </summary>
    public class Instrument : Component
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public Instrument()
        {
            Parameters["ProgramNo"] = 0;
        }

        /// <summary>
        /// プログラム番号 (パラメータ "ProgramNo") を取得または設定します。
        /// </summary>
        public int ProgramNo
        {
            get { return (int)Parameters["ProgramNo"]; }
            set { Parameters["ProgramNo"] = value; }
        }
    }
}
