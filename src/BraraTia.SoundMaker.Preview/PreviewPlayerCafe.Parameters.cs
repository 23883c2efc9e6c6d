/*
 * Holds the adjustable preview settings of one player and reports their changes. VolumeParameter
 * pairs an enabled flag with a volume in 0 to 4. TrackParameter wraps one VolumeParameter and adds
 * mute, solo and couple flags. Parameters keeps the voice, pan, filter, output, send and fade
 * values with their defaults and ranges. Each Parameters setter ignores an unchanged value, checks
 * the range where one exists, stores the value and raises ParameterChanged through a
 * LockableMethodInvoker, so changes made between LockEvent and UnlockEvent collapse into one
 * event; changes inside the attached VolumeParameter and TrackParameter objects feed that same
 * event.
 */
using System;

namespace BraraTia.SoundMaker.Preview
{
    //cafe
    public partial class PreviewPlayerCafe
    {
        /// <summary>
        /// Volume plus on/off switch for one output or one track; both setters notify
        /// ParameterChanged listeners, which Parameters uses to forward the change as its own
        /// event.
        /// </summary>
        public class VolumeParameter
        {
            /// <summary>
            /// Inclusive bounds checked by the Volume setter: 0 and 4 are accepted, 4.01 or -0.01
            /// throw before anything is stored.
            /// </summary>
            public const float VolumeMin = 0.0f;
            public const float VolumeMax = 4.0f;

            private bool _enabled;
            private float _volume;

            /// <summary>
            /// The property setters run here before anyone can subscribe, so their events reach no
            /// listener; an out-of-range volume makes the constructor throw.
            /// </summary>
            public VolumeParameter(bool enabled, float volume)
            {
                Enabled = enabled;
                Volume = volume;
            }

            public bool Enabled
            {
                get
                {
                    return _enabled;
                }
                set
                {
                    // Only a real change raises ParameterChanged; assigning the current flag again
                    // is silent.
                    if (value == _enabled)
                    {
                        return;
                    }

                    _enabled = value;

                    //パラメータ更新処理
                    OnParameterChanged(new EventArgs());
                }
            }

            public float Volume
            {
                get
                {
                    return _volume;
                }
                // Unlike Enabled there is no equality test, so assigning the current volume again,
                // say 1.0 over 1.0, still passes the range check and raises ParameterChanged.
                set
                {
                    if (value < VolumeMin)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    if (value > VolumeMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _volume = value;

                    //パラメータ更新処理
                    OnParameterChanged(new EventArgs());
                }
            }

            public event EventHandler ParameterChanged;

            /// <summary>
            /// Raised with this object as sender, so a listener attached through a TrackParameter
            /// or a Parameters output receives the VolumeParameter itself, not the wrapping object.
            /// </summary>
            protected void OnParameterChanged(EventArgs e)
            {
                if (null == ParameterChanged)
                {
                    return;
                }

                ParameterChanged(/*sender*/this, e);
            }
        }

        /// <summary>
        /// Settings of one track. Volume and Enabled live in an inner VolumeParameter and are
        /// reported through it; Mute, Solo and Couple are plain properties.
        /// </summary>
        public class TrackParameter
        {
            private VolumeParameter volumeParameter;

            public TrackParameter(bool enable, float volume, bool mute, bool solo, bool couple)
            {
                // Created before anything else so the Volume and Enabled accessors and the event
                // accessors always have an object to forward to.
                this.volumeParameter = new VolumeParameter(enable, volume);

                this.Mute = mute;
                this.Solo = solo;
                this.Couple = couple;
            }

            /// <summary>
            /// Range and notification rules are those of VolumeParameter: 0 to 4, and every
            /// assignment raises the event.
            /// </summary>
            public float Volume
            {
                get
                {
                    return this.volumeParameter.Volume;
                }
                set
                {
                    this.volumeParameter.Volume = value;
                }
            }

            public bool Enabled
            {
                get { return this.volumeParameter.Enabled; }
                set { this.volumeParameter.Enabled = value; }
            }

            /// <summary>
            /// Auto-properties: changing Mute, Solo or Couple raises no ParameterChanged.
            /// </summary>
            public bool Mute { get; set; }

            public bool Solo { get; set; }

            public bool Couple { get; set; }

            /// <summary>
            /// Handlers are attached straight to the inner VolumeParameter, so they hear only
            /// volume and enabled changes and receive that inner object as sender.
            /// </summary>
            public event EventHandler ParameterChanged
            {
                add
                {
                    if (null == this.volumeParameter) return;
                    this.volumeParameter.ParameterChanged += value;
                }
                remove
                {
                    if (null == this.volumeParameter) return;
                    this.volumeParameter.ParameterChanged -= value;
                }
            }

        }

        /// <summary>
        /// Full parameter set of one preview player. Every value starts at its Default constant,
        /// the private Min and Max constants bound the setters, and ParameterChanged reports each
        /// accepted change unless LockEvent holds it back.
        /// </summary>
        public class Parameters
        {
            /// <summary>
            /// ボリューム値の既定値
            /// </summary>
            public const float VolumeDefault = 1.0f;

            /// <summary>
            /// ピッチの既定値
            /// </summary>
            public const float PitchDefault = 1.0f;

            /// <summary>
            /// パンの既定値
            /// </summary>
            public const float PanDefault = 0.0f;

            /// <summary>
            /// Surround, main and DRC pans start centred at 0, like Pan.
            /// </summary>
            public const float SurroundPanDefault = 0.0f;
            public const float MainPanDefault = 0.0f;
            public const float MainSurroundPanDefault = 0.0f;
            public const float DrcPanDefault = 0.0f;
            public const float DrcSurroundPanDefault = 0.0f;


            /// <summary>
            /// ローパスフィルタの周波数の既定値
            /// </summary>
            public const float LpfFrequencyDefault = 0.0f;

            /// <summary>
            /// The BiquadType setter has no range test; whatever enumeration value it is given is
            /// stored.
            /// </summary>
            public const SoundFoundation.Projects.BiquadType BiquadTypeDefault = SoundFoundation.Projects.BiquadType.None;

            public const float BiquadValueDefault = 0.0f;

            /// <summary>
            /// 再生開始オフセットの既定値
            /// </summary>
            public const uint StartOffsetTimeDefault = 0;

            /// <summary>
            /// MAINバスの出力先の有効設定の既定値
            /// </summary>
            public const bool MainOutEnabledDefault = true;

            /// <summary>
            /// DRCバスの出力先の有効設定の既定値
            /// </summary>
            public const bool DrcOutEnabledDefault = true;

            /// <summary>
            /// REMOTE0バスの出力先の有効設定の既定値
            /// </summary>
            public const bool Remote0OutEnabledDefault = false;

            /// <summary>
            /// REMOTE1バスの出力先の有効設定の既定値
            /// </summary>
            public const bool Remote1OutEnabledDefault = false;

            /// <summary>
            /// REMOTE2バスの出力先の有効設定の既定値
            /// </summary>
            public const bool Remote2OutEnabledDefault = false;

            /// <summary>
            /// REMOTE3バスの出力先の有効設定の既定値
            /// </summary>
            public const bool Remote3OutEnabledDefault = false;

            /// <summary>
            /// MAINバスの出力先の出力ボリュームの既定値
            /// </summary>
            public const float MainOutVolumeDefault = 1.0f;

            /// <summary>
            /// DRCバスの出力先の出力ボリュームの既定値
            /// </summary>
            public const float DrcOutVolumeDefault = 1.0f;

            /// <summary>
            /// REMOTE0バスの出力先の出力ボリュームの既定値
            /// </summary>
            public const float Remote0OutVolumeDefault = 1.0f;

            /// <summary>
            /// REMOTE1バスの出力先の出力ボリュームの既定値
            /// </summary>
            public const float Remote1OutVolumeDefault = 1.0f;

            /// <summary>
            /// REMOTE2バスの出力先の出力ボリュームの既定値
            /// </summary>
            public const float Remote2OutVolumeDefault = 1.0f;

            /// <summary>
            /// REMOTE3バスの出力先の出力ボリュームの既定値
            /// </summary>
            public const float Remote3OutVolumeDefault = 1.0f;

            /// <summary>
            /// MAINバスへのセンド値の既定値
            /// </summary>
            public const float MainSendDefault = 0.0f;

            /// <summary>
            /// AUXAバスへのセンド値の既定値
            /// </summary>
            public const float EffectAuxASendDefault = 0.0f;

            /// <summary>
            /// AUXBバスへのセンド値の既定値
            /// </summary>
            public const float EffectAuxBSendDefault = 0.0f;

            /// <summary>
            /// AUXCバスへのセンド値の既定値
            /// </summary>
            public const float EffectAuxCSendDefault = 0.0f;

            /// <summary>
            /// Main and DRC send values start at 0 and share the general send range of -1 to 4.
            /// </summary>
            public const float MainMainSendDefault = 0.0f;
            public const float MainEffectAuxASendDefault = 0.0f;
            public const float MainEffectAuxBSendDefault = 0.0f;
            public const float MainEffectAuxCSendDefault = 0.0f;
            public const float DrcMainSendDefault = 0.0f;
            public const float DrcEffectAuxASendDefault = 0.0f;
            public const float DrcEffectAuxBSendDefault = 0.0f;
            public const float DrcEffectAuxCSendDefault = 0.0f;

            /// <summary>
            /// Fade In時間の既定値
            /// </summary>
            public const uint FadeInFramesDefault = 0;

            /// <summary>
            /// Fade Out時間の既定値
            /// </summary>
            public const uint FadeOutFramesDefault = 0;

            /// <summary>
            /// Pause Fade時間の既定値
            /// </summary>
            public const uint PauseFadeFramesDefault = 0;

            /// <summary>
            /// トラック数の既定値
            /// </summary>
            public const uint TracksCountDefault = 16;

            /// <summary>
            /// トラックの音量の既定値
            /// </summary>
            public const float TrackVolumeDefault = 1f;

            /// <summary>
            /// トラックの有効/無効設定値の既定値
            /// </summary>
            public const bool TrackEnableDefault = true;

            /// <summary>
            /// トラックのミュート設定値の既定値
            /// </summary>
            public const bool TrackMuteDefault = false;

            /// <summary>
            /// トラックのソロ再生の既定値
            /// </summary>
            public const bool TrackSoloDefault = false;

            /// <summary>
            /// トラックの連動設定値の既定値
            /// </summary>
            public const bool TrackCoupleDefault = false;

            /// <summary>
            /// ボリューム値の最小値
            /// </summary>
            /// <remarks>
            /// 値
            /// 0.0 - 負の無限大
            /// </remarks>
            private const float VolumeMin = 0.0f;

            /// <summary>
            /// ボリューム値の最大値
            /// </summary>
            private const float VolumeMax = 4.0f;

            /// <summary>
            /// ピッチの最小値
            /// </summary>
            /// <remarks>
            /// 値
            /// 0.01
            /// </remarks>
            private const float PitchMin = 0.01f;

            /// <summary>
            /// ピッチの最大値
            /// </summary>
            /// <remarks>
            /// 値
            /// 4.0
            /// </remarks>
            private const float PitchMax = 4.0f;

            /// <summary>
            /// パンの最小値
            /// </summary>
            /// <remarks>
            /// -2.0 ～ +2.0 -> -100.0% ～ +100.0%
            /// </remarks>
            private const float PanMin = -2.0f;

            /// <summary>
            /// パンの最大値
            /// </summary>
            /// <remarks>
            /// -2.0 ～ +2.0 -> -100.0% ～ +100.0%
            /// </remarks>
            private const float PanMax = 2.0f;


            /// <summary>
            /// Each of these pans has its own pair of constants, all currently -2 to +2 inclusive
            /// like Pan; 2.0 is accepted and 2.1 throws.
            /// </summary>
            private const float SurroundPanMin = -2.0f;
            private const float SurroundPanMax = 2.0f;
            private const float MainPanMin = -2.0f;
            private const float MainPanMax = 2.0f;
            private const float MainSurroundPanMin = -2.0f;
            private const float MainSurroundPanMax = 2.0f;
            private const float DrcPanMin = -2.0f;
            private const float DrcPanMax = 2.0f;
            private const float DrcSurroundPanMin = -2.0f;
            private const float DrcSurroundPanMax = 2.0f;


            /// <summary>
            /// ローパスフィルタの周波数の最小値
            /// </summary>
            private const float LpfFrequencyMin = -1.0f;

            /// <summary>
            /// ローパスフィルタの周波数の最大値
            /// </summary>
            private const float LpfFrequencyMax = 0.0f;

            /// <summary>
            /// BiquadValue is bounded to 0..1 inclusive.
            /// </summary>
            private const float BiquadValueMin = 0.0f;

            private const float BiquadValueMax = 1.0f;

            /// <summary>
            /// バスへのセンド値の最小値
            /// </summary>
            private const float SendMin = -1.0f;

            /// <summary>
            /// バスへのセンド値の最大値
            /// </summary>
            private const float SendMax = 4.0f;

            /// <summary>
            /// フェード時間の最大値
            /// </summary>
            private const uint FadeFramesMax = 600000;

            /// <summary>
            /// Owning player, set once by the constructor and never null.
            /// </summary>
            private PreviewPlayerCafe _parent;

            private float _volume = VolumeDefault;

            private float _pitch = PitchDefault;

            private float _pan = PanDefault;


            private float _surroundPan = SurroundPanDefault;
            private float mainPan = MainPanDefault;
            private float mainSurroundPan = MainSurroundPanDefault;
            private float drcPan = DrcPanDefault;
            private float drcSurroundPan = DrcSurroundPanDefault;

            /// <summary>
            /// Starts at 0, the top of its -1..0 range, so only lower values can be set.
            /// </summary>
            private float _lpfFrequency = LpfFrequencyDefault;

            private SoundFoundation.Projects.BiquadType _biquadType = BiquadTypeDefault;

            private float _biquadValue = BiquadValueDefault;

            /// <summary>
            /// StartOffsetTime has no range check; any uint other than the current value is stored
            /// and reported.
            /// </summary>
            private uint _startOffsetTime = StartOffsetTimeDefault;

            /// <summary>
            /// Field initializers run before the constructor body, so these output objects already
            /// exist when the constructor subscribes to them.
            /// </summary>
            private VolumeParameter _mainOut = new VolumeParameter(MainOutEnabledDefault, MainOutVolumeDefault);

            private VolumeParameter drcOut = new VolumeParameter(DrcOutEnabledDefault, DrcOutVolumeDefault);

            /// <summary>
            /// Four remote outputs; the constructor subscribes indexes 0 to 3 one by one, so this
            /// list and those lines must change together.
            /// </summary>
            private VolumeParameter[] _remoteOut = new VolumeParameter[]
				        {
				            new VolumeParameter(Remote0OutEnabledDefault, Remote0OutVolumeDefault),
				            new VolumeParameter(Remote1OutEnabledDefault, Remote1OutVolumeDefault),
				            new VolumeParameter(Remote2OutEnabledDefault, Remote2OutVolumeDefault),
				            new VolumeParameter(Remote3OutEnabledDefault, Remote3OutVolumeDefault)
				        };

            private float _mainSend = MainSendDefault;

            private float _effectAuxASend = EffectAuxASendDefault;

            private float _effectAuxBSend = EffectAuxBSendDefault;

            private float _effectAuxCSend = EffectAuxCSendDefault;

            private float mainMainSend = MainMainSendDefault;
            private float mainEffectAuxASend = MainEffectAuxASendDefault;
            private float mainEffectAuxBSend = MainEffectAuxBSendDefault;
            private float mainEffectAuxCSend = MainEffectAuxCSendDefault;
            private float drcMainSend = DrcMainSendDefault;
            private float drcEffectAuxASend = DrcEffectAuxASendDefault;
            private float drcEffectAuxBSend = DrcEffectAuxBSendDefault;
            private float drcEffectAuxCSend = DrcEffectAuxCSendDefault;


            private uint _fadeInFrames = FadeInFramesDefault;

            private uint _fadeOutFrames = FadeOutFramesDefault;

            private uint _pauseFadeFrames = PauseFadeFramesDefault;

            /// <summary>
            /// Filled by the constructor with TracksCountDefault entries (16); replaced as a whole
            /// only through TracksParameter.
            /// </summary>
            private TrackParameter[] _tracksParameter;

            /// <summary>
            /// Holds ParameterChanged back between LockEvent and UnlockEvent; DispatchEvent and
            /// UnlockEvent both go through it.
            /// </summary>
            private LockableMethodInvoker _parameterChangedInvoker = new LockableMethodInvoker();

            /// <summary>
            /// Wires every nested VolumeParameter and TrackParameter to OnVolumeParameterChanged,
            /// so a change in any of them surfaces as this object's ParameterChanged.
            /// </summary>
            public Parameters(PreviewPlayerCafe parent)
            {
                if (null == parent)
                {
                    throw new ArgumentNullException("parent");
                }

                _parent = parent;

                _mainOut.ParameterChanged += new EventHandler(OnVolumeParameterChanged);
                drcOut.ParameterChanged += new EventHandler(OnVolumeParameterChanged);
                _remoteOut[0].ParameterChanged += new EventHandler(OnVolumeParameterChanged);
                _remoteOut[1].ParameterChanged += new EventHandler(OnVolumeParameterChanged);
                _remoteOut[2].ParameterChanged += new EventHandler(OnVolumeParameterChanged);
                _remoteOut[3].ParameterChanged += new EventHandler(OnVolumeParameterChanged);

                _tracksParameter = new TrackParameter[TracksCountDefault];

                // Sixteen tracks, each enabled, at volume 1, not muted, not soloed and not
                // coupled.
                for (int i = 0; i < TracksCountDefault; i++)
                {
                    _tracksParameter[i] = new TrackParameter(
                        TrackEnableDefault,
                        TrackVolumeDefault,
                        TrackMuteDefault,
                        TrackSoloDefault,
                        TrackCoupleDefault
                        );
                    _tracksParameter[i].ParameterChanged += new EventHandler(OnVolumeParameterChanged);
                }
            }

            public PreviewPlayerCafe Parent
            {
                get
                {
                    return _parent;
                }
            }

            public float Volume
            {
                get
                {
                    return _volume;
                }
                set
                {
                    // Equality is tested before the range, so reassigning the current value is
                    // silent; the float comparison is exact, so 1.0 and 1.0000001 count as
                    // different values.
                    if (value == _volume)
                    {
                        return;
                    }

                    // 0 and 4 inclusive pass; -0.1 or 4.1 throw without touching _volume or
                    // raising the event.
                    if (value < VolumeMin)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    if (value > VolumeMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _volume = value;

                    // Either raises ParameterChanged now or, while LockEvent is in effect, records
                    // the change so UnlockEvent raises it later.
                    DispatchEvent();
                }
            }

            public float Pitch
            {
                get
                {
                    return _pitch;
                }
                set
                {
                    if (value == _pitch)
                    {
                        return;
                    }

                    // Pitch range is 0.01 to 4 inclusive: 0.5 is stored, 0 throws.
                    if (value < PitchMin)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    if (value > PitchMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _pitch = value;

                    DispatchEvent();
                }
            }

            public float Pan
            {
                get
                {
                    return _pan;
                }
                set
                {
                    if (value == _pan)
                    {
                        return;
                    }

                    // -2 and +2 inclusive pass; a value like -2.5 throws and leaves _pan
                    // unchanged.
                    if (value < PanMin)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    if (value > PanMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _pan = value;

                    DispatchEvent();
                }
            }

            /// <summary>
            /// Same pattern as Pan with its own constants; the bounds are the -2 to +2 pair defined
            /// above.
            /// </summary>
            public float SurroundPan
            {
                get { return _surroundPan; }
                set
                {
                    if (value == _surroundPan) return;
                    if (value < SurroundPanMin) throw new ArgumentOutOfRangeException("value");
                    if (value > SurroundPanMax) throw new ArgumentOutOfRangeException("value");
                    _surroundPan = value;
                    DispatchEvent();
                }
            }

            /// <summary>
            /// Same unchanged-value, range and dispatch steps as SurroundPan, using the main pan
            /// bounds.
            /// </summary>
            public float MainPan
            {
                get { return mainPan; }
                set
                {
                    if (value == mainPan) return;
                    if (value < MainPanMin) throw new ArgumentOutOfRangeException("value");
                    if (value > MainPanMax) throw new ArgumentOutOfRangeException("value");
                    mainPan = value;
                    DispatchEvent();
                }
            }

            public float MainSurroundPan
            {
                get { return mainSurroundPan; }
                set
                {
                    if (value == mainSurroundPan) return;
                    if (value < MainSurroundPanMin) throw new ArgumentOutOfRangeException("value");
                    if (value > MainSurroundPanMax) throw new ArgumentOutOfRangeException("value");
                    mainSurroundPan = value;
                    DispatchEvent();
                }
            }

            /// <summary>
            /// Same steps again with the DRC pan bounds.
            /// </summary>
            public float DrcPan
            {
                get { return drcPan; }
                set
                {
                    if (value == drcPan) return;
                    if (value < DrcPanMin) throw new ArgumentOutOfRangeException("value");
                    if (value > DrcPanMax) throw new ArgumentOutOfRangeException("value");
                    drcPan = value;
                    DispatchEvent();
                }
            }

            public float DrcSurroundPan
            {
                get { return drcSurroundPan; }
                set
                {
                    if (value == drcSurroundPan) return;
                    if (value < DrcSurroundPanMin) throw new ArgumentOutOfRangeException("value");
                    if (value > DrcSurroundPanMax) throw new ArgumentOutOfRangeException("value");
                    drcSurroundPan = value;
                    DispatchEvent();
                }
            }

            /// <summary>
            /// Range -1 to 0 inclusive: -0.5 is stored, 0.1 throws, and the default 0 is the upper
            /// end.
            /// </summary>
            public float LpfFrequency
            {
                get
                {
                    return _lpfFrequency;
                }
                set
                {
                    if (value == _lpfFrequency)
                    {
                        return;
                    }

                    if (value < LpfFrequencyMin)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    if (value > LpfFrequencyMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _lpfFrequency = value;

                    DispatchEvent();
                }
            }

            /// <summary>
            /// No range check: any enumeration value that differs from the current one is stored
            /// and reported.
            /// </summary>
            public SoundFoundation.Projects.BiquadType BiquadType
            {
                get
                {
                    return _biquadType;
                }
                set
                {
                    if (value == _biquadType)
                    {
                        return;
                    }

                    _biquadType = value;

                    DispatchEvent();
                }
            }

            /// <summary>
            /// 0 to 1 inclusive: 0.25 is stored, 1.5 throws.
            /// </summary>
            public float BiquadValue
            {
                get
                {
                    return _biquadValue;
                }
                set
                {
                    if (value == _biquadValue)
                    {
                        return;
                    }

                    if (value < BiquadValueMin)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    if (value > BiquadValueMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _biquadValue = value;

                    DispatchEvent();
                }
            }

            /// <summary>
            /// Only an unchanged value is ignored; every other uint is accepted.
            /// </summary>
            public uint StartOffsetTime
            {
                get
                {
                    return _startOffsetTime;
                }
                set
                {
                    if (value == _startOffsetTime)
                    {
                        return;
                    }

                    _startOffsetTime = value;

                    DispatchEvent();
                }
            }

            /// <summary>
            /// Replacing the object moves the subscription: the old object stops feeding
            /// ParameterChanged and the new one starts, so later edits through the old object go
            /// unreported.
            /// </summary>
            public VolumeParameter MainOut
            {
                get
                {
                    return _mainOut;
                }
                set
                {
                    // Reference test, so a different object holding identical values still counts
                    // as a change and raises the event.
                    if (object.ReferenceEquals(value, _mainOut))
                    {
                        return;
                    }

                    // A new delegate built from the same method and target compares equal to the
                    // one added earlier, so this removes the handler added by the constructor or a
                    // previous set.
                    _mainOut.ParameterChanged -= OnVolumeParameterChanged;
                    _mainOut = value;
                    _mainOut.ParameterChanged += new EventHandler(OnVolumeParameterChanged);

                    DispatchEvent();
                }
            }

            /// <summary>
            /// Same hand-over of the subscription as MainOut, applied to the DRC output.
            /// </summary>
            public VolumeParameter DrcOut
            {
                get
                {
                    return drcOut;
                }
                set
                {
                    if (object.ReferenceEquals(value, drcOut)) return;
                    drcOut.ParameterChanged -= OnVolumeParameterChanged;
                    drcOut = value;
                    drcOut.ParameterChanged += new EventHandler(OnVolumeParameterChanged);
                    DispatchEvent();
                }
            }

            /// <summary>
            /// Only whole-array assignment moves subscriptions; the getter returns the live array,
            /// and an element stored into it directly is not subscribed.
            /// </summary>
            public VolumeParameter[] RemoteOut
            {
                get
                {
                    return _remoteOut;
                }
                set
                {
                    // Reference comparison: handing back the same array does nothing, even if its
                    // elements were edited in place.
                    if (value == _remoteOut)
                    {
                        return;
                    }

                    // Every old element is unsubscribed before the field changes, so the old
                    // outputs stop raising this object's event.
                    foreach (VolumeParameter remoteOut in _remoteOut)
                    {
                        remoteOut.ParameterChanged -= OnVolumeParameterChanged;
                    }
                    _remoteOut = value;
                    foreach (VolumeParameter remoteOut in _remoteOut)
                    {
                        remoteOut.ParameterChanged += new EventHandler(OnVolumeParameterChanged);
                    }

                    DispatchEvent();
                }
            }

            /// <summary>
            /// Sends accept -1 to 4 inclusive: 0.5 is stored, -1.5 throws.
            /// </summary>
            public float MainSend
            {
                get
                {
                    return _mainSend;
                }
                set
                {
                    if (value == _mainSend)
                    {
                        return;
                    }

                    if (value < SendMin)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    if (value > SendMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _mainSend = value;

                    DispatchEvent();
                }
            }

            /// <summary>
            /// AUX sends follow MainSend exactly, with the same SendMin and SendMax.
            /// </summary>
            public float EffectAuxASend
            {
                get
                {
                    return _effectAuxASend;
                }
                set
                {
                    if (value == _effectAuxASend)
                    {
                        return;
                    }

                    if (value < SendMin)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    if (value > SendMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _effectAuxASend = value;

                    DispatchEvent();
                }
            }

            public float EffectAuxBSend
            {
                get
                {
                    return _effectAuxBSend;
                }
                set
                {
                    if (value == _effectAuxBSend)
                    {
                        return;
                    }

                    if (value < SendMin)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    if (value > SendMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _effectAuxBSend = value;

                    DispatchEvent();
                }
            }

            public float EffectAuxCSend
            {
                get
                {
                    return _effectAuxCSend;
                }
                set
                {
                    if (value == _effectAuxCSend)
                    {
                        return;
                    }

                    if (value < SendMin)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    if (value > SendMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _effectAuxCSend = value;

                    DispatchEvent();
                }
            }

            /// <summary>
            /// Main and DRC sends reuse SendMin and SendMax, so they accept the same -1 to 4 as the
            /// plain sends.
            /// </summary>
            public float MainMainSend
            {
                get { return mainMainSend; }
                set
                {
                    if (value == mainMainSend) return;
                    if (value < SendMin) throw new ArgumentOutOfRangeException("value");
                    if (value > SendMax) throw new ArgumentOutOfRangeException("value");
                    mainMainSend = value;
                    DispatchEvent();
                }
            }

            public float MainEffectAuxASend
            {
                get { return mainEffectAuxASend; }
                set
                {
                    if (value == mainEffectAuxASend) return;
                    if (value < SendMin) throw new ArgumentOutOfRangeException("value");
                    if (value > SendMax) throw new ArgumentOutOfRangeException("value");
                    mainEffectAuxASend = value;
                    DispatchEvent();
                }
            }

            public float MainEffectAuxBSend
            {
                get { return mainEffectAuxBSend; }
                set
                {
                    if (value == mainEffectAuxBSend) return;
                    if (value < SendMin) throw new ArgumentOutOfRangeException("value");
                    if (value > SendMax) throw new ArgumentOutOfRangeException("value");
                    mainEffectAuxBSend = value;
                    DispatchEvent();
                }
            }

            public float MainEffectAuxCSend
            {
                get { return mainEffectAuxCSend; }
                set
                {
                    if (value == mainEffectAuxCSend) return;
                    if (value < SendMin) throw new ArgumentOutOfRangeException("value");
                    if (value > SendMax) throw new ArgumentOutOfRangeException("value");
                    mainEffectAuxCSend = value;
                    DispatchEvent();
                }
            }

            public float DrcMainSend
            {
                get { return drcMainSend; }
                set
                {
                    if (value == drcMainSend) return;
                    if (value < SendMin) throw new ArgumentOutOfRangeException("value");
                    if (value > SendMax) throw new ArgumentOutOfRangeException("value");
                    drcMainSend = value;
                    DispatchEvent();

                }
            }

            public float DrcEffectAuxASend
            {
                get { return drcEffectAuxASend; }
                set
                {
                    if (value == drcEffectAuxASend) return;
                    if (value < SendMin) throw new ArgumentOutOfRangeException("value");
                    if (value > SendMax) throw new ArgumentOutOfRangeException("value");
                    drcEffectAuxASend = value;
                    DispatchEvent();
                }
            }

            public float DrcEffectAuxBSend
            {
                get { return drcEffectAuxBSend; }
                set
                {
                    if (value == drcEffectAuxBSend) return;
                    if (value < SendMin) throw new ArgumentOutOfRangeException("value");
                    if (value > SendMax) throw new ArgumentOutOfRangeException("value");
                    drcEffectAuxBSend = value;
                    DispatchEvent();
                }
            }

            public float DrcEffectAuxCSend
            {
                get { return drcEffectAuxCSend; }
                set
                {
                    if (value == drcEffectAuxCSend) return;
                    if (value < SendMin) throw new ArgumentOutOfRangeException("value");
                    if (value > SendMax) throw new ArgumentOutOfRangeException("value");
                    drcEffectAuxCSend = value;
                    DispatchEvent();
                }
            }

            /// <summary>
            /// uint cannot go below 0, so only the upper limit is checked: 600000 frames is stored,
            /// 600001 throws.
            /// </summary>
            public uint FadeInFrames
            {
                get
                {
                    return _fadeInFrames;
                }
                set
                {
                    if (value == _fadeInFrames)
                    {
                        return;
                    }

                    if (value > FadeFramesMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _fadeInFrames = value;

                    DispatchEvent();
                }
            }

            /// <summary>
            /// Same limit as FadeInFrames.
            /// </summary>
            public uint FadeOutFrames
            {
                get
                {
                    return _fadeOutFrames;
                }
                set
                {
                    if (value == _fadeOutFrames)
                    {
                        return;
                    }

                    if (value > FadeFramesMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _fadeOutFrames = value;

                    DispatchEvent();
                }
            }

            /// <summary>
            /// Same limit as the other fade times.
            /// </summary>
            public uint PauseFadeFrames
            {
                get
                {
                    return _pauseFadeFrames;
                }
                set
                {
                    if (value == _pauseFadeFrames)
                    {
                        return;
                    }

                    if (value > FadeFramesMax)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    _pauseFadeFrames = value;

                    DispatchEvent();
                }
            }

            /// <summary>
            /// Same subscription hand-over as RemoteOut, applied to every element of the old and
            /// new arrays; in-place edits of the returned array are not rewired.
            /// </summary>
            public TrackParameter[] TracksParameter
            {
                get
                {
                    return _tracksParameter;
                }
                set
                {
                    if (value == _tracksParameter)
                    {
                        return;
                    }

                    foreach (TrackParameter trackParameter in _tracksParameter)
                    {
                        trackParameter.ParameterChanged -= OnVolumeParameterChanged;
                    }
                    _tracksParameter = value;
                    foreach (TrackParameter trackParameter in _tracksParameter)
                    {
                        trackParameter.ParameterChanged += new EventHandler(OnVolumeParameterChanged);
                    }

                    DispatchEvent();
                }
            }

            /// <summary>
            /// Raised with this Parameters object as sender; whichever handlers are attached when
            /// the dispatch or the unlock happens are the ones called.
            /// </summary>
            public event EventHandler ParameterChanged;

            /// <summary>
            /// Start of a batch: changes after this are recorded but not reported until
            /// UnlockEvent. Calling it again while locked has no further effect.
            /// </summary>
            public void LockEvent()
            {
                _parameterChangedInvoker.Lock();
            }

            /// <summary>
            /// Example: LockEvent, then Volume = 2 and Pitch = 1.5 give two refused dispatches;
            /// UnlockEvent then raises ParameterChanged once. With no accepted change in between it
            /// raises nothing.
            /// </summary>
            public void UnlockEvent()
            {
                _parameterChangedInvoker.Unlock(ParameterChanged, this, new EventArgs());
            }

            /// <summary>
            /// Forgets changes recorded so far, so a following UnlockEvent raises nothing; it does
            /// not lift the lock.
            /// </summary>
            public void ResetEvent()
            {
                _parameterChangedInvoker.Reset();
            }

            /// <summary>
            /// The nested object's sender and arguments are dropped; listeners always receive this
            /// Parameters object and fresh EventArgs.
            /// </summary>
            protected void OnVolumeParameterChanged(object sender, EventArgs e)
            {
                DispatchEvent();
            }

            /// <summary>
            /// With no subscribers the invoker skips the call but still clears its pending mark, so
            /// a later UnlockEvent stays silent.
            /// </summary>
            private void DispatchEvent()
            {
                _parameterChangedInvoker.Invoke(ParameterChanged, this, new EventArgs());
            }
        }
    }
}
