namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// エフェクトパラメータを表すインターフェイス
    /// </summary>
    public interface IEffectParameterCafe
    {
    }
}
