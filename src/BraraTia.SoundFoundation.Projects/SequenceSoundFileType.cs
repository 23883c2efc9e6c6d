namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// シーケンスサウンドのファイルの種類 (テキストシーケンスまたはスタンダード MIDI ファイル) です。
    /// </summary>
    public enum SequenceSoundFileType
    {
        Text,
        Smf,
    }
}
