/*
 * Represents a multichannel reverb effect with no adjustable values. It reports the common size
 * and its effect type, and Write emits only the common part from ToStruct().
 */
using BraraTia.SoundMaker.Framework.Preview.Communications;
using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// Multi channel Reverb のパラメータクラス（設定する値はなく、共通部分だけを送ります）
    /// </summary>
    public class MultiChannelReverbParameterCafe : EffectParameterCafe
    {
        public MultiChannelReverbParameterCafe(EffectIDCafe id)
            : base(id)
        {
        }

        /// <summary>
        /// エフェクトパラメータサイズ
        /// </summary>
        public override uint Size
        {
            // Reports the common parameter size, like the other effect classes.
            get { return ToolSoundEffectCommonParameter.Size; }
        }

        /// <summary>
        /// エフェクト種別
        /// </summary>
        public override ToolSoundEffectType EffectType
        {
            get { return ToolSoundEffectType.MultiChannelReverb; }
        }

        /// <summary>
        /// パラメータを書き込む
        /// </summary>
        /// <param name="writer">書き込みストリーム</param>
        public override void Write(ProtocolSoundWriter writer)
        {
            // Only the writer is passed, because there are no reverb values to convert.
            this.ToStruct().Write(writer);
        }
    }
}
