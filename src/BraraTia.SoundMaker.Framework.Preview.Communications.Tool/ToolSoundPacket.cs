namespace BraraTia.SoundMaker.Framework.Preview.Communications.Tool
{
    /// <summary>
    /// サウンドを扱うツールパケット(種類 0x300 台)の基底です。
    /// </summary>
    public abstract class ToolSoundPacket : ToolPacket
    {
    }
}
