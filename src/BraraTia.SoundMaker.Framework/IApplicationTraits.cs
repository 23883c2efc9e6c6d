using BraraTia.SoundFoundation.Conversion.BraraTiaBinary;

namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// アプリケーションのトレイトのインターフェイスです。
    /// </summary>
    public interface IApplicationTraits
    {
        /// <summary>
        /// コンバート関連のトレイトを取得します。
        /// </summary>
        SoundProjectConversionTraits ConversionTraits { get; }
    }
}
