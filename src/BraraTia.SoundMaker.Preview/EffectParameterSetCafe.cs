/*
 * Keeps one parameter object for each effect kind under a single effect ID, builds them all up
 * front and tracks which one is selected. A change in any of those objects is passed on through
 * EffectParameterChanged with the original sender, and Select raises the same event with the newly
 * selected object as sender. EffectIDCafe identifies an effect by bus type and index, and orders
 * IDs by bus type first, then index. EffectParameterCafe supplies the ID, the common protocol
 * header and the outer XML element, with hooks for each effect's own data. NoEffectParameterCafe
 * writes only that common header.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using MELRATRO.ProtocolSound;


namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// エフェクトパラメータ管理用クラス
    /// </summary>
    public class EffectParameterSetCafe
    {
        /// <summary>
        /// 選択中のエフェクトパラメータ
        /// </summary>
        EffectParameterCafe _selected;

        /// <summary>
        /// NoEffectのパラメータ
        /// </summary>
        NoEffectParameterCafe _noEffect;

        /// <summary>
        /// Reverb Hiのパラメータ
        /// </summary>
        ReverbHiParameterCafe _reverbHi;

        /// <summary>
        /// Reverb Stdのパラメータ
        /// </summary>
        ReverbStdParameterCafe _reverbStd;

        /// <summary>
        /// Chorusのパラメータ
        /// </summary>
        ChorusParameterCafe _chorus;

        /// <summary>
        /// Delayのパラメータ
        /// </summary>
        DelayParameterCafe _delay;

        /// <summary>
        /// Multi channel ReverbのParameter
        /// </summary>
        MultiChannelReverbParameterCafe _multiChannelReverb;

        /// <summary>
        /// Multi channel ChorusのParameter
        /// </summary>
        MultiChannelChorusParameterCafe _multiChannelChorus;

        /// <summary>
        /// Multi channel DelayのParameter
        /// </summary>
        MultiChannelDelayParameterCafe _multiChannelDelay;


        /// <summary>
        /// エフェクトが変更された場合に送出されるイベント
        /// </summary>
        public event EventHandler EffectParameterChanged;


        /// <summary>
        /// All eight objects get the same id, so each starts with the same EffectID and ID gives
        /// that value whichever one is selected.
        /// </summary>
        public EffectParameterSetCafe(EffectIDCafe id)
        {
            _noEffect = new NoEffectParameterCafe(id);
            _reverbHi = new ReverbHiParameterCafe(id);
            _reverbStd = new ReverbStdParameterCafe(id);
            _chorus = new ChorusParameterCafe(id);
            _delay = new DelayParameterCafe(id);
            _multiChannelReverb = new MultiChannelReverbParameterCafe(id);
            _multiChannelChorus = new MultiChannelChorusParameterCafe(id);
            _multiChannelDelay = new MultiChannelDelayParameterCafe(id);

            // Every object is subscribed, not just the selected one, so an edit to any of the
            // eight is forwarded to listeners of this set.
            _noEffect.ParameterChanged += OnEffectParameterChanged;
            _reverbHi.ParameterChanged += OnEffectParameterChanged;
            _reverbStd.ParameterChanged += OnEffectParameterChanged;
            _chorus.ParameterChanged += OnEffectParameterChanged;
            _delay.ParameterChanged += OnEffectParameterChanged;
            _multiChannelReverb.ParameterChanged += OnEffectParameterChanged;
            _multiChannelChorus.ParameterChanged += OnEffectParameterChanged;
            _multiChannelDelay.ParameterChanged += OnEffectParameterChanged;

            // Starting on the no-effect object means Selected and ID are usable right after
            // construction and Selected is never null.
            _selected = _noEffect;
        }

        /// <summary>
        /// エフェクトIDを取得する
        /// </summary>
        public EffectIDCafe ID
        {
            get
            {
                // Read from the selected object rather than stored here, so the set has one source
                // for its ID.
                return _selected.EffectID;
            }
        }
        /// <summary>
        /// 選択中のエフェクト
        /// </summary>
        public EffectParameterCafe Selected
        {
            get
            {
                return _selected;
            }
        }

        /// <summary>
        /// エフェクトが変更された場合に送出されるイベント
        /// </summary>
        private void OnEffectParameterChanged(object sender, EventArgs e)
        {
            // A delegate with no subscribers is null, so the check avoids a
            // NullReferenceException; the sender is passed through unchanged, so listeners see
            // which parameter object changed rather than this set.
            if (this.EffectParameterChanged != null)
            {
                this.EffectParameterChanged(sender, e);
            }
        }

        /// <summary>
        /// エフェクトパラメータを取得
        /// </summary>
        /// <param name="effectType">取得したいパラメータ</param>
        /// <returns>指定したエフェクトパラメータ</returns>
        public EffectParameterCafe GetParameter(ToolSoundEffectType effectType)
        {
            // Only looks up an object: the selection stays as it is and no event is raised, so
            // callers can edit any effect's values without switching to it.
            switch (effectType)
            {
                case ToolSoundEffectType.None:
                    {
                        return _noEffect;
                    }

                case ToolSoundEffectType.ReverbHi:
                    {
                        return _reverbHi;
                    }

                case ToolSoundEffectType.ReverbStd:
                    {
                        return _reverbStd;
                    }

                case ToolSoundEffectType.Chorus:
                    {
                        return _chorus;
                    }

                case ToolSoundEffectType.Delay:
                    {
                        return _delay;
                    }

                case ToolSoundEffectType.MultiChannelReverb:
                    {
                        return _multiChannelReverb;
                    }

                case ToolSoundEffectType.MultiChannelChorus:
                    {
                        return _multiChannelChorus;
                    }

                case ToolSoundEffectType.MultiChannelDelay:
                    {
                        return _multiChannelDelay;
                    }

                // Any type value outside the eight listed cases falls back to the no-effect object
                // instead of returning null or throwing.
                default:
                    {
                        return _noEffect;
                    }
            }
        }

        /// <summary>
        /// エフェクトパラメータを選択
        /// </summary>
        /// <param name="effectType">選択するエフェクト</param>
        public EffectParameterCafe Select(ToolSoundEffectType effectType)
        {
            // A value matching no case leaves _selected as it was. For example, if Chorus is
            // selected and an unlisted value comes in, Chorus stays selected, the event still
            // fires and Chorus is returned.
            switch (effectType)
            {
                case ToolSoundEffectType.None:
                    {
                        _selected = _noEffect;
                        break;
                    }

                case ToolSoundEffectType.ReverbHi:
                    {
                        _selected = _reverbHi;
                        break;
                    }

                case ToolSoundEffectType.ReverbStd:
                    {
                        _selected = _reverbStd;
                        break;
                    }

                case ToolSoundEffectType.Chorus:
                    {
                        _selected = _chorus;
                        break;
                    }

                case ToolSoundEffectType.Delay:
                    {
                        _selected = _delay;
                        break;
                    }

                case ToolSoundEffectType.MultiChannelReverb:
                    {
                        _selected = _multiChannelReverb;
                        break;
                    }

                case ToolSoundEffectType.MultiChannelChorus:
                    {
                        _selected = _multiChannelChorus;
                        break;
                    }

                case ToolSoundEffectType.MultiChannelDelay:
                    {
                        _selected = _multiChannelDelay;
                        break;
                    }
            }

            // The event fires on every call, even when the same effect is picked again, and the
            // sender is the selected parameter object.
            if (this.EffectParameterChanged != null)
            {
                this.EffectParameterChanged(_selected, new EventArgs());
            }

            return _selected;
        }
    }


    /// <summary>
    /// エフェクトIDのクラス
    /// </summary>
    public struct EffectIDCafe : IComparable<EffectIDCafe>
    {
        /// <summary>
        /// バスの種別
        /// </summary>
        ToolSoundAuxBusType _busType;

        /// <summary>
        /// エフェクトインデックス
        /// </summary>
        uint _effectIndex;


        /// <summary>
        /// The ID is set only here, and both fields are read-only through the properties, so an ID
        /// does not change after construction.
        /// </summary>
        public EffectIDCafe(ToolSoundAuxBusType busType, uint effectIndex)
        {
            _busType = busType;
            _effectIndex = effectIndex;
        }

        /// <summary>
        /// バスの種別
        /// </summary>
        public ToolSoundAuxBusType BusType
        {
            get
            {
                return _busType;
            }
        }

        /// <summary>
        /// エフェクトインデックス
        /// </summary>
        public uint EffectIndex
        {
            get
            {
                return _effectIndex;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Comparing runtime types rejects any boxed value that is not an EffectIDCafe before
            // the unboxing cast below, which would otherwise throw InvalidCastException.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }
            EffectIDCafe src = (EffectIDCafe)obj;

            // Two IDs are equal only when both bus type and index match, which is the same test
            // the == operator makes.
            return this._busType.Equals(src._busType) &&
                this._effectIndex.Equals(src._effectIndex);
        }

        public override int GetHashCode()
        {
            // XOR of the two field hashes gives equal IDs equal hashes as Equals requires;
            // different IDs may still collide, and Equals then tells them apart in hashed
            // collections.
            return _busType.GetHashCode() ^ _effectIndex.GetHashCode();
        }

        /// <summary>
        /// == の定義
        /// </summary>
        /// <param name="target1">比較１</param>
        /// <param name="target2">比較２</param>
        /// <returns>比較結果</returns>
        public static bool operator ==(EffectIDCafe target1, EffectIDCafe target2)
        {
            // Compares the fields directly without boxing, and gives the same result as Equals for
            // two IDs.
            return target1._busType == target2._busType &&
                target1._effectIndex == target2._effectIndex;
        }
        /// <summary>
        /// != の定義
        /// </summary>
        /// <param name="target1">比較１</param>
        /// <param name="target2">比較２</param>
        /// <returns>比較結果</returns>
        public static bool operator !=(EffectIDCafe target1, EffectIDCafe target2)
        {
            return !(target1 == target2);
        }

        /// <summary>
        /// 比較
        /// </summary>
        /// <param name="other">比較するオブジェクト</param>
        /// <returns>比較結果</returns>
        public int CompareTo(EffectIDCafe other)
        {
            // Enum comparison uses the underlying values, so bus type decides first. An ID with a
            // lower bus type sorts before one with a higher bus type whatever their indexes, such
            // as index 5 against index 0.
            if (this._busType < other._busType)
            {
                return -1;
            }
            else if (this._busType > other._busType)
            {
                return 1;
            }
            else if (this._effectIndex < other._effectIndex)
            {
                return -1;
            }
            else if (this._effectIndex > other._effectIndex)
            {
                return 1;
            }

            return 0;
        }
    }


    /// <summary>
    /// エフェクトパラメータ
    /// </summary>
    public abstract class EffectParameterCafe
        : IEffectParameterCafe, IXmlSerializable
    {
        /// <summary>
        /// パラメータが変更された場合に送出されるイベント
        /// </summary>
        public event EventHandler ParameterChanged;

        /// <summary>
        /// エフェクト ID を取得する
        /// </summary>
        public EffectIDCafe EffectID
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// エフェクトIDのフィールド
        /// </summary>
        protected EffectIDCafe _id;

        /// <summary>
        /// エフェクトパラメータサイズ
        /// </summary>
        public abstract uint Size { get; }

        /// <summary>
        /// エフェクトの種別を返す
        /// </summary>
        public abstract ToolSoundEffectType EffectType { get; }

        /// <summary>
        /// Only the ID is held at this level; derived types keep their own parameter values.
        /// </summary>
        protected EffectParameterCafe(EffectIDCafe id)
        {
            _id = id;
        }

        /// <summary>
        /// Copies only the ID. Handlers subscribed to src.ParameterChanged are not carried over,
        /// because the event belongs to each instance.
        /// </summary>
        protected EffectParameterCafe(EffectParameterCafe src)
        {
            _id = src._id;
        }

        /// <summary>
        /// Protected, so only this class and derived types can raise the event. The sender is this
        /// object, which lets EffectParameterSetCafe forward it unchanged.
        /// </summary>
        protected void DispatchParameterChangedEvent()
        {
            if (this.ParameterChanged == null)
            {
                return;
            }

            this.ParameterChanged(this, new EventArgs());
        }

        /// <summary>
        /// プロトコルで使用する形式に合わせ込む
        /// </summary>
        protected ToolSoundEffectCommonParameter ToStruct()
        {
            // Builds the header the protocol expects from the stored ID and the EffectType
            // override of the concrete class.
            return new ToolSoundEffectCommonParameter()
            {
                busType = this._id.BusType,
                effectIndex = this._id.EffectIndex,
                effectType = this.EffectType,
            };
        }

        /// <summary>
        /// パラメータを書き込む
        /// </summary>
        /// <param name="writer">書き込みストリーム</param>
        public abstract void Write(ProtocolSoundWriter writer);

        //---- IXmlSerializable メンバ

        public XmlSchema GetSchema()
        {
            // No schema is supplied, which is the usual return for IXmlSerializable.GetSchema.
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // If the reader is on some other element, or the EffectParameter element is empty, it
            // moves one node on and returns without calling the hook, so the current values stay
            // as they are.
            if (reader.Name != "EffectParameter" || reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            // Steps past the start tag so the hook begins on the first child. The BusType, Index
            // and EffectType attributes written by WriteXml are not read here, so the ID and type
            // come from the object itself, not from the XML.
            reader.Read();
            OnReadXmlElement(reader);
        }

        /// <summary>
        /// EffectParameter 要素を読み込んだ後に呼び出されます。
        /// 派生型はこのメソッドをオーバーライドしてパラメータの要素を読み込むようにしてください。
        /// </summary>
        /// <param name="reader">読み込みストリーム</param>
        protected virtual void OnReadXmlElement(XmlReader reader)
        {
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("EffectParameter");
            // Enums are written as integers, so a bus type whose underlying value is 1 with index
            // 2 gives BusType="1" Index="2".
            writer.WriteAttributeString("BusType", ((int)this._id.BusType).ToString());
            writer.WriteAttributeString("Index", this._id.EffectIndex.ToString());
            writer.WriteAttributeString("EffectType", ((int)EffectType).ToString());
            // The hook runs after these attributes and before the end element, so an override can
            // add attributes first and then child elements, in the order XmlWriter requires.
            OnWriteXmlElement(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// EffectParameter 要素の本体を書き出す直前まで呼び出されます。
        /// 派生型はこのメソッドをオーバーライドして Attribute 要素を書き込むようにしてください。
        /// </summary>
        /// <param name="writer">書き込みストリーム</param>
        protected virtual void OnWriteXmlElement(XmlWriter writer)
        {
        }
    }


    /// <summary>
    /// エフェクト無しのパラメータクラス
    /// </summary>
    public class NoEffectParameterCafe : EffectParameterCafe
    {
        /// <summary>
        /// エフェクトパラメータサイズ
        /// </summary>
        public override uint Size
        {
            get
            {
                // The size is just the common header, because Write sends nothing else for this
                // type.
                return ToolSoundEffectCommonParameter.Size;
            }
        }

        /// <summary>
        /// エフェクト種別
        /// </summary>
        public override ToolSoundEffectType EffectType
        {
            get
            {
                return ToolSoundEffectType.None;
            }
        }

        public NoEffectParameterCafe(EffectIDCafe id)
            : base(id)
        {
        }

        public NoEffectParameterCafe(NoEffectParameterCafe src)
            : base(src)
        {
        }

        /// <summary>
        /// パラメータを書き込む
        /// </summary>
        /// <param name="writer">書き込みストリーム</param>
        public override void Write(ProtocolSoundWriter writer)
        {
            // Sends only the common header, in which EffectType is None, so the receiver gets the
            // bus and index with no effect-specific data.
            this.ToStruct().Write(writer);
        }

    }
}
