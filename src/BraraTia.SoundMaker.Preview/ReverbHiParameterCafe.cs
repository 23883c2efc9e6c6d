/*
 * Holds the eleven Reverb Hi settings that the preview sends to the viewer and saves as XML. Every
 * property setter goes through SetValue, which stores the value and calls
 * DispatchParameterChangedEvent only when it differs from the stored one. Write packs the values
 * in a fixed order after the common effect header. OnWriteXmlElement and OnReadXmlElement are a
 * matching pair keyed by element name, so the XML order is free but the binary order is not.
 */
using System.Collections.Generic;
using System.Xml;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using MELRATRO.ProtocolSound;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// Reverb Hi のパラメータクラス
    /// </summary>
    public class ReverbHiParameterCafe : EffectParameterCafe
    {
        /// <summary>
        /// Backing fields: within this class they change only through the property setters, so
        /// every real change raises the parameter-changed event, while Write and OnWriteXmlElement
        /// read them directly.
        /// </summary>
        private int _earlyMode;
        private float _preDelayTimeMax;
        private float _preDelayTime;
        private ToolSoundFusedMode _fusedMode;
        private float _fusedTime;
        private float _coloration;
        private float _damping;
        private float _crosstalk;
        private float _earlyGain;
        private float _fusedGain;
        private float _outGain;

        public ReverbHiParameterCafe(EffectIDCafe id)
            : base(id)
        {
        }

        /// <summary>
        /// 初期反射のモード
        /// </summary>
        public int EarlyMode
        {
            get { return _earlyMode; }
            set { SetValue(ref _earlyMode, value); }
        }

        /// <summary>
        /// プリディレイ時間の最大値（秒）
        /// </summary>
        public float PreDelayTimeMax
        {
            get { return _preDelayTimeMax; }
            set { SetValue(ref _preDelayTimeMax, value); }
        }

        /// <summary>
        /// プリディレイ時間（秒）
        /// </summary>
        public float PreDelayTime
        {
            get { return _preDelayTime; }
            set { SetValue(ref _preDelayTime, value); }
        }

        /// <summary>
        /// 後期残響のタイプ
        /// </summary>
        public ToolSoundFusedMode FusedMode
        {
            get { return _fusedMode; }
            set { SetValue(ref _fusedMode, value); }
        }

        /// <summary>
        /// 後期残響の時間（秒）
        /// </summary>
        public float FusedTime
        {
            get { return _fusedTime; }
            set { SetValue(ref _fusedTime, value); }
        }

        /// <summary>
        /// カラレーション
        /// </summary>
        public float Coloration
        {
            get { return _coloration; }
            set { SetValue(ref _coloration, value); }
        }

        /// <summary>
        /// ダンピング
        /// </summary>
        public float Damping
        {
            get { return _damping; }
            set { SetValue(ref _damping, value); }
        }

        /// <summary>
        /// クロストーク
        /// </summary>
        public float Crosstalk
        {
            get { return _crosstalk; }
            set { SetValue(ref _crosstalk, value); }
        }

        /// <summary>
        /// 初期反射のゲイン
        /// </summary>
        public float EarlyGain
        {
            get { return _earlyGain; }
            set { SetValue(ref _earlyGain, value); }
        }

        /// <summary>
        /// 後期残響のゲイン
        /// </summary>
        public float FusedGain
        {
            get { return _fusedGain; }
            set { SetValue(ref _fusedGain, value); }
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
            // Returns the fixed 56-byte item size shared by every effect type, not a size computed
            // from this class's own value count.
            get { return ToolSoundEffectCommonParameter.Size; }
        }

        /// <summary>
        /// エフェクト種別
        /// </summary>
        public override ToolSoundEffectType EffectType
        {
            get { return ToolSoundEffectType.ReverbHi; }
        }

        /// <summary>
        /// パラメータを書き込む
        /// </summary>
        /// <param name="writer">書き込みストリーム</param>
        public override void Write(ProtocolSoundWriter writer)
        {
            // The eleven values are told apart only by position, so moving or inserting one shifts
            // every later value. Floats are sent as their IEEE 754 bit pattern, so 1.0f becomes
            // 0x3F800000. EarlyMode and FusedMode are sent as raw numbers, so an EarlyMode of -1
            // becomes 0xFFFFFFFF. With the three common words, 3 + 11 = 14 words fill the 56 bytes
            // exactly, so no zero padding follows.
            this.ToStruct().Write(
                writer,
                (uint)_earlyMode,
                ToolSoundEffectCommonParameter.ToUInt32(_preDelayTimeMax),
                ToolSoundEffectCommonParameter.ToUInt32(_preDelayTime),
                (uint)_fusedMode,
                ToolSoundEffectCommonParameter.ToUInt32(_fusedTime),
                ToolSoundEffectCommonParameter.ToUInt32(_coloration),
                ToolSoundEffectCommonParameter.ToUInt32(_damping),
                ToolSoundEffectCommonParameter.ToUInt32(_crosstalk),
                ToolSoundEffectCommonParameter.ToUInt32(_earlyGain),
                ToolSoundEffectCommonParameter.ToUInt32(_fusedGain),
                ToolSoundEffectCommonParameter.ToUInt32(_outGain));
        }

        /// <summary>
        /// パラメータの要素を書き出す
        /// </summary>
        protected override void OnWriteXmlElement(XmlWriter writer)
        {
            // XmlConvert writes culture-independent text, so 0.5 is written as "0.5" whatever the
            // machine's locale, and infinities and NaN become INF, -INF and NaN, which the reader
            // accepts back.
            writer.WriteElementString("EarlyMode", XmlConvert.ToString(_earlyMode));
            writer.WriteElementString("PreDelayTimeMax", XmlConvert.ToString(_preDelayTimeMax));
            writer.WriteElementString("PreDelayTime", XmlConvert.ToString(_preDelayTime));
            // FusedMode is stored as its number, not its name, so renaming enum members keeps
            // saved files readable but renumbering them does not.
            writer.WriteElementString("FusedMode", XmlConvert.ToString((int)_fusedMode));
            writer.WriteElementString("FusedTime", XmlConvert.ToString(_fusedTime));
            writer.WriteElementString("Coloration", XmlConvert.ToString(_coloration));
            writer.WriteElementString("Damping", XmlConvert.ToString(_damping));
            writer.WriteElementString("Crosstalk", XmlConvert.ToString(_crosstalk));
            writer.WriteElementString("EarlyGain", XmlConvert.ToString(_earlyGain));
            writer.WriteElementString("FusedGain", XmlConvert.ToString(_fusedGain));
            writer.WriteElementString("OutGain", XmlConvert.ToString(_outGain));
        }

        /// <summary>
        /// パラメータの要素を EffectParameter の終了タグまで読み込む
        /// </summary>
        protected override void OnReadXmlElement(XmlReader reader)
        {
            // MoveToContent skips whitespace and comments, and each ReadElementContentAs call
            // consumes a whole child element, so the loop ends at the parent's end tag. Elements
            // may come in any order. A missing one leaves the current value untouched, and an
            // unknown one, such as one from another effect type, is skipped. Values go through the
            // properties, so loading fires one change event per value that differs.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                switch (reader.Name)
                {
                    case "EarlyMode": this.EarlyMode = reader.ReadElementContentAsInt(); break;
                    case "PreDelayTimeMax": this.PreDelayTimeMax = reader.ReadElementContentAsFloat(); break;
                    case "PreDelayTime": this.PreDelayTime = reader.ReadElementContentAsFloat(); break;
                    // The number is cast without a range check, so an unknown value is kept as an
                    // undefined ToolSoundFusedMode.
                    case "FusedMode": this.FusedMode = (ToolSoundFusedMode)reader.ReadElementContentAsInt(); break;
                    case "FusedTime": this.FusedTime = reader.ReadElementContentAsFloat(); break;
                    case "Coloration": this.Coloration = reader.ReadElementContentAsFloat(); break;
                    case "Damping": this.Damping = reader.ReadElementContentAsFloat(); break;
                    case "Crosstalk": this.Crosstalk = reader.ReadElementContentAsFloat(); break;
                    case "EarlyGain": this.EarlyGain = reader.ReadElementContentAsFloat(); break;
                    case "FusedGain": this.FusedGain = reader.ReadElementContentAsFloat(); break;
                    case "OutGain": this.OutGain = reader.ReadElementContentAsFloat(); break;
                    default: reader.Skip(); break;
                }
            }

            // Consumes the closing tag of the enclosing element; if the loop stopped on anything
            // but an end tag, such as stray text, this throws XmlException.
            reader.ReadEndElement();
        }

        /// <summary>
        /// 値が変わったときだけ設定して変更を通知する
        /// </summary>
        private void SetValue<T>(ref T field, T value)
        {
            // For floats this uses float.Equals, under which NaN equals NaN and -0.0f equals 0.0f,
            // so setting NaN twice, or -0.0f over 0.0f, raises no event and keeps the old bits.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            DispatchParameterChangedEvent();
        }
    }
}
