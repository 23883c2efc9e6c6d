/*
 * Holds the five chorus settings as floats and moves them two ways. Write converts each value and
 * sends it through ToStruct().Write. OnWriteXmlElement and OnReadXmlElement save and load the
 * values as named XML elements. Every property setter goes through SetValue, so loading from XML
 * triggers the same change dispatch as editing a value.
 */
using System.Xml;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// Chorus のパラメータクラス
    /// </summary>
    public class ChorusParameterCafe : EffectParameterCafe
    {
        /// <summary>
        /// Float fields default to 0, so Write and the XML writer emit zeros for any value that was
        /// never set.
        /// </summary>
        private float _delayTime;
        private float _depth;
        private float _rate;
        private float _feedback;
        private float _outGain;

        /// <summary>
        /// The effect ID goes straight to the base class, and no parameter is set here.
        /// </summary>
        public ChorusParameterCafe(EffectIDCafe id)
            : base(id)
        {
        }

        /// <summary>
        /// ディレイ時間（ミリ秒）
        /// </summary>
        public float DelayTime
        {
            get { return _delayTime; }
            set { SetValue(ref _delayTime, value); }
        }

        /// <summary>
        /// モジュレーションの深さ
        /// </summary>
        public float Depth
        {
            get { return _depth; }
            set { SetValue(ref _depth, value); }
        }

        /// <summary>
        /// モジュレーションの周波数（Hz）
        /// </summary>
        public float Rate
        {
            get { return _rate; }
            set { SetValue(ref _rate, value); }
        }

        /// <summary>
        /// フィードバック
        /// </summary>
        public float Feedback
        {
            get { return _feedback; }
            set { SetValue(ref _feedback, value); }
        }

        /// <summary>
        /// 出力ゲイン
        /// </summary>
        public float OutGain
        {
            get { return _outGain; }
            set { SetValue(ref _outGain, value); }
        }

        /// <summary>
        /// エフェクトパラメータサイズ
        /// </summary>
        public override uint Size
        {
            // Returns the common parameter size, the same value the Delay and multichannel classes
            // return, not a size worked out from these five fields.
            get { return ToolSoundEffectCommonParameter.Size; }
        }

        /// <summary>
        /// エフェクト種別
        /// </summary>
        public override ToolSoundEffectType EffectType
        {
            get { return ToolSoundEffectType.Chorus; }
        }

        /// <summary>
        /// パラメータを書き込む
        /// </summary>
        /// <param name="writer">書き込みストリーム</param>
        public override void Write(ProtocolSoundWriter writer)
        {
            // Each float is converted with ToolSoundEffectCommonParameter.ToUInt32 and passed in
            // the order delay time, depth, rate, feedback, out gain; the argument order decides
            // which value goes in which position.
            this.ToStruct().Write(
                writer,
                ToolSoundEffectCommonParameter.ToUInt32(_delayTime),
                ToolSoundEffectCommonParameter.ToUInt32(_depth),
                ToolSoundEffectCommonParameter.ToUInt32(_rate),
                ToolSoundEffectCommonParameter.ToUInt32(_feedback),
                ToolSoundEffectCommonParameter.ToUInt32(_outGain));
        }

        /// <summary>
        /// パラメータの要素を書き出す
        /// </summary>
        protected override void OnWriteXmlElement(XmlWriter writer)
        {
            // XmlConvert writes culture-independent text, so values saved under one locale read
            // back under another; the element names must match the cases in OnReadXmlElement.
            writer.WriteElementString("DelayTime", XmlConvert.ToString(_delayTime));
            writer.WriteElementString("Depth", XmlConvert.ToString(_depth));
            writer.WriteElementString("Rate", XmlConvert.ToString(_rate));
            writer.WriteElementString("Feedback", XmlConvert.ToString(_feedback));
            writer.WriteElementString("OutGain", XmlConvert.ToString(_outGain));
        }

        /// <summary>
        /// パラメータの要素を EffectParameter の終了タグまで読み込む
        /// </summary>
        protected override void OnReadXmlElement(XmlReader reader)
        {
            // MoveToContent skips whitespace and comments, and the loop stops at the parent's end
            // tag, which ReadEndElement then consumes. Elements may come in any order, and a
            // repeated name keeps the last value.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                switch (reader.Name)
                {
                    case "DelayTime": this.DelayTime = reader.ReadElementContentAsFloat(); break;
                    case "Depth": this.Depth = reader.ReadElementContentAsFloat(); break;
                    case "Rate": this.Rate = reader.ReadElementContentAsFloat(); break;
                    case "Feedback": this.Feedback = reader.ReadElementContentAsFloat(); break;
                    case "OutGain": this.OutGain = reader.ReadElementContentAsFloat(); break;
                    // Unknown elements are skipped whole, so extra elements do not stop the load.
                    default: reader.Skip(); break;
                }
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// 値が変わったときだけ設定して変更を通知する
        /// </summary>
        private void SetValue(ref float field, float value)
        {
            // Uses exact float comparison: setting 0.5 twice dispatches once, but NaN never equals
            // itself, so setting NaN dispatches every time.
            if (field == value)
            {
                return;
            }

            field = value;
            DispatchParameterChangedEvent();
        }
    }
}
