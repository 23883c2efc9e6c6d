namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// エンコード結果（1 チャンネル分のデータ）です。
    /// </summary>
    public class CodecOutput
    {
        /// <summary>
        /// データを取得または設定します。PCM16 ではリトルエンディアン符号付き 16 ビットのサンプル列です。
        /// </summary>
        public byte[] Data { get; set; }
    }
}
