using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// サウンドプロジェクトのコンバート関連のトレイトです。
    /// </summary>
    public class SoundProjectConversionTraits
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public SoundProjectConversionTraits(bool flag)
        {
        }

        /// <summary>
        /// 中間出力関連のトレイトを取得または設定します。
        /// </summary>
        public SoundIntermediateOutputTraits IntermediateOutputTraits { get; set; }

        /// <summary>
        /// テキストシーケンスコンバータのパスを取得または設定します。
        /// </summary>
        public string SequenceSoundTextConverterPath { get; set; }

        /// <summary>
        /// SMF コンバータのパスを取得または設定します。
        /// </summary>
        public string SmfConverterPath { get; set; }

        /// <summary>
        /// テキストシーケンスコンバータを取得または設定します。
        /// </summary>
        public SequenceSoundTextConverter SequenceSoundTextConverter { get; set; }

        /// <summary>
        /// SMF コンバータを取得または設定します。
        /// </summary>
        public SmfConverter SmfConverter { get; set; }

        /// <summary>
        /// シーケンスサウンドバイナリのリーダーを取得または設定します。
        /// </summary>
        public SequenceSoundBinaryReader SequenceSoundBinaryReader { get; set; }
    }
}
