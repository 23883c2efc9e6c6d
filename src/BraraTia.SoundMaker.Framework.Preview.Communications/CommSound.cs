namespace BraraTia.SoundMaker.Framework.Preview.Communications
{
    /// <summary>
    /// サウンドの通信窓口の基底です。CommManager は接続状態の変化をここへ知らせます。
    /// </summary>
    public class CommSound
    {
        /// <summary>
        /// 現在の窓口です。
        /// </summary>
        public static CommSound Instance { get; set; }

        /// <summary>
        /// 接続(リンク)の状態が変わったときに CommManager から呼ばれます。
        /// </summary>
        public virtual void OnConnectionChanged(ConnectionChangedEventArgs e)
        {
        }
    }
}
