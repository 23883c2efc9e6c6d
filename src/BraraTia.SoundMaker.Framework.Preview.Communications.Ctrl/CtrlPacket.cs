namespace BraraTia.SoundMaker.Framework.Preview.Communications.Ctrl
{
    /// <summary>
    /// コントロールチャンネルで送受信するパケットの基底
    /// </summary>
    public abstract class CtrlPacket : CommPacket
    {
    }
}
