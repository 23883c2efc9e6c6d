// Stand-in: Cafe サウンドランタイムのノートオン情報 (BraraTia.SoundRuntime.NoteOnInfo) の代替です。

namespace BraraTia.SoundRuntime
{
    /// <summary>
    /// シーケンサがノートオンのコールバックに渡す発音情報です。
    /// </summary>
    public struct NoteOnInfo
    {
        /// <summary>
        /// プログラム番号です。
        /// </summary>
        public int prgNo;

        /// <summary>
        /// キー (ノート番号、cn4 = 60) です。
        /// </summary>
        public int key;

        /// <summary>
        /// ベロシティ (0..127) です。
        /// </summary>
        public int velocity;

        /// <summary>
        /// プレイヤーの音量 (SetVolume の値、1.0 = 等倍) です。
        /// </summary>
        public float volume;
    }
}
