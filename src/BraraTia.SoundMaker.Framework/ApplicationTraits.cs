using BraraTia.SoundFoundation.Conversion.BraraTiaBinary;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundMaker.Framework
{
    /// <summary>
    /// アプリケーションのトレイトです。
    /// </summary>
    public class ApplicationTraits : IApplicationTraits
    {
        /// <summary>
        /// 中間出力関連のトレイトを取得または設定します。
        /// </summary>
        public SoundIntermediateOutputTraits IntermediateOutputTraits { get; set; }

        /// <summary>
        /// コンバート関連のトレイトを取得または設定します。
        /// </summary>
        public SoundProjectConversionTraits ConversionTraits { get; set; }
    }
}
