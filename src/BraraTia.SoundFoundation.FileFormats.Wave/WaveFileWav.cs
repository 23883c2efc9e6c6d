namespace BraraTia.SoundFoundation.FileFormats.Wave
{
    /// <summary>
    /// WAV ファイル（RIFF WAVE、リトルエンディアン、8 ビットは符号なし）の波形です。
    /// </summary>
    public class WaveFileWav : WaveFile
    {
    }
}
