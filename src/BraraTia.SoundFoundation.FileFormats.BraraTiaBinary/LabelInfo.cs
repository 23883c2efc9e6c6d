namespace BraraTia.SoundFoundation.FileFormats.BraraTiaBinary
{
    /// <summary>
    /// バイナリシーケンスのラベル (名前とデータ開始位置からのオフセット) です。
    /// </summary>
    public class LabelInfo
    {
        /// <summary>
        /// ラベル名を取得します。
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// データ開始位置からのオフセットを取得します。
        /// </summary>
        public uint Offset { get; }

        public LabelInfo(string name, uint offset)
        {
            Name = name;
            Offset = offset;
        }
    }
}
