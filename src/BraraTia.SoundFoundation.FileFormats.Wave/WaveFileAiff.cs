namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    /// <summary>
    /// AIFF ファイル（ビッグエンディアン、符号付き）の波形です。
    /// </summary>
    public class WaveFileAiff : WaveFile
    {
    }
}
