/*
 * Supplies fixed parameter sets for four effect kinds (ReverbHi, ReverbStd, Chorus and Delay) and
 * writes a chosen set onto a caller's effect parameter object. A single lazily built instance
 * holds 37 preset objects in a collection keyed by strings such as "Chorus_Type1". The constructor
 * fills that collection once, and no shown member changes it afterwards. A caller can pass a key
 * to GetType to learn which effect kind the preset targets, then pass the same key and a matching
 * parameter object to Load. Load finds the preset, which checks the object's runtime type and
 * assigns fixed values to its properties, throwing if the key is unknown or the object is the
 * wrong kind.
 */
using System;
using System.Collections.ObjectModel;
using MELRATRO.ProtocolSound;
using ToolSoundFusedMode = MELRATRO.ProtocolSound.ToolSoundFusedMode;
using ToolSoundEffectType = MELRATRO.ProtocolSound.ToolSoundEffectType;

namespace BraraTia.SoundMaker.Preview
{
    /// <summary>
    /// Reachable only through Instance, because the constructor is private; both public methods
    /// read the one preset collection built in that constructor.
    /// </summary>
    public class EffectSystemPresetLoaderCafe
    {
        /// <summary>
        /// Guards creation of _instance; being static, it is shared by every thread that reads
        /// Instance.
        /// </summary>
        private static object _instanceLock = new object();
        /// <summary>
        /// Null until the first successful Instance read, then holds the one loader for the rest of
        /// the program's run.
        /// </summary>
        private static EffectSystemPresetLoaderCafe _instance;

        /// <summary>
        /// Registers the presets in a fixed order: 12 ReverbHi, 12 ReverbStd, 9 Chorus and 4 Delay,
        /// 37 in all. _presets is already non-null here even though it is declared further down,
        /// because field initializers run before the constructor body. Each Add asks GetKeyForItem
        /// for the preset's key. Adding a second preset whose key is already present throws
        /// ArgumentException and makes the Instance read fail, so any new preset needs a key unused
        /// by every line below.
        /// </summary>
        private EffectSystemPresetLoaderCafe()
        {
            // The collection keeps this insertion order, but the public methods look presets up
            // only by key, so the order matters only for enumeration.
            _presets.Add(new PresetReverbHiOldType1());
            _presets.Add(new PresetReverbHiOldType2());
            _presets.Add(new PresetReverbHiMetalPipe());
            _presets.Add(new PresetReverbHiMetalTank());
            _presets.Add(new PresetReverbHiSmallRoom());
            _presets.Add(new PresetReverbHiMediumRoom());
            _presets.Add(new PresetReverbHiLargeRoom());
            _presets.Add(new PresetReverbHiLongRoom());
            _presets.Add(new PresetReverbHiSmallHall());
            _presets.Add(new PresetReverbHiLargeHall());
            _presets.Add(new PresetReverbHiCavernous());
            _presets.Add(new PresetReverbHiCathedral());
            // ReverbStd presets reuse the ReverbHi names with a ReverbStd_ key prefix. Their keys
            // differ from the ReverbHi ones, so both sets live in the same collection without
            // clashing.
            _presets.Add(new PresetReverbStdOldType1());
            _presets.Add(new PresetReverbStdOldType2());
            _presets.Add(new PresetReverbStdMetalPipe());
            _presets.Add(new PresetReverbStdMetalTank());
            _presets.Add(new PresetReverbStdSmallRoom());
            _presets.Add(new PresetReverbStdMediumRoom());
            _presets.Add(new PresetReverbStdLargeRoom());
            _presets.Add(new PresetReverbStdLongRoom());
            _presets.Add(new PresetReverbStdSmallHall());
            _presets.Add(new PresetReverbStdLargeHall());
            _presets.Add(new PresetReverbStdCavernous());
            _presets.Add(new PresetReverbStdCathedral());
            // Chorus presets start here; each of their Load methods accepts only a
            // ChorusParameterCafe.
            _presets.Add(new PresetChorusType1());
            _presets.Add(new PresetChorusType2());
            _presets.Add(new PresetChorusType3());
            _presets.Add(new PresetChorusFlanger1());
            _presets.Add(new PresetChorusFlanger2());
            _presets.Add(new PresetChorusEcho1());
            _presets.Add(new PresetChorusEcho2());
            _presets.Add(new PresetChorusWobble1());
            _presets.Add(new PresetChorusWobble2());
            // Delay presets start here; each of their Load methods accepts only a
            // DelayParameterCafe.
            _presets.Add(new PresetDelayType1());
            _presets.Add(new PresetDelayType2());
            _presets.Add(new PresetDelayFlange1());
            _presets.Add(new PresetDelayFlange2());
        }

        /// <summary>
        /// Takes the lock on every read, not only the first, so the loader is created at most once
        /// even when several threads read at the same moment. Every later read still acquires and
        /// releases the lock before returning the stored instance.
        /// </summary>
        public static EffectSystemPresetLoaderCafe Instance
        {
            get
            {
                lock (_instanceLock)
                {
                    // If the constructor throws, _instance stays null, the exception reaches the
                    // caller, and the next read tries to build the loader again.
                    if (_instance == null)
                    {
                        _instance = new EffectSystemPresetLoaderCafe();
                    }

                    return _instance;
                }
            }
        }

        /// <summary>
        /// Looks the preset up by exact, case-sensitive key and hands target to that preset's Load,
        /// which overwrites properties of target in place; nothing is returned. A null key throws
        /// ArgumentNullException and an unknown key throws KeyNotFoundException, both from the
        /// collection indexer and before target is examined. For example, "chorus_Type1" fails
        /// because of the lower-case c.
        /// </summary>
        public void Load(string key, EffectParameterCafe target)
        {
            // Exceptions from the preset's own checks reach the caller unchanged. Every preset
            // finishes its checks before its first assignment, so target is left as it was when a
            // check fails.
            _presets[key].Load(target);
        }

        /// <summary>
        /// Overloads object.GetType() by taking a key, and returns the effect kind fixed by the
        /// preset's abstract base; for example, "Delay_Flange1" gives ToolSoundEffectType.Delay. It
        /// throws for null or unknown keys in the same way as Load. Its answer tells a caller which
        /// parameter class that preset's Load will accept.
        /// </summary>
        public ToolSoundEffectType GetType(string key)
        {
            return _presets[key].Type;
        }

        /// <summary>
        /// Base of all presets: it pairs a non-empty key with an effect kind and with a Load that
        /// writes values onto a parameter object. The four abstract subclasses below each fix Type,
        /// so a concrete preset supplies only its key and its values.
        /// </summary>
        private abstract class SystemPreset
        {
            /// <summary>
            /// Assigned only in the constructor and exposed read-only through Key, so a preset's
            /// key cannot change after the collection has filed it under that key.
            /// </summary>
            private string _key;

            public abstract ToolSoundEffectType Type { get; }

            /// <summary>
            /// Rejects a null key with ArgumentNullException and an empty one with
            /// ArgumentException; a key made only of spaces passes both checks.
            /// </summary>
            public SystemPreset(string key)
            {
                if (key == null) throw new ArgumentNullException("key");
                if (key.Length == 0) throw new ArgumentException("invalid key");

                _key = key;
            }

            public string Key { get { return _key; } }

            public abstract void Load(EffectParameterCafe target);
        }

        /// <summary>
        /// Indexes presets by their Key. With the default comparer, lookups match by exact,
        /// case-sensitive string equality, and a missing key makes the indexer throw instead of
        /// returning null.
        /// </summary>
        private class SystemPresetCollection : KeyedCollection<string, SystemPreset>
        {
            /// <summary>
            /// Called by the collection on each Add to get the key the item is stored under.
            /// Add(null) reaches this method, so a null preset is refused here with
            /// ArgumentNullException.
            /// </summary>
            protected override string GetKeyForItem(SystemPreset item)
            {
                if (item == null) throw new ArgumentNullException("item");

                return item.Key;
            }
        }

        /// <summary>
        /// Declared here but initialised before the constructor body runs. It is the only store
        /// read by Load and GetType.
        /// </summary>
        private SystemPresetCollection _presets = new SystemPresetCollection();

        /// <summary>
        /// Every subclass reports ReverbHi, and each concrete ReverbHi preset requires a
        /// ReverbHiParameterCafe in Load. A new subclass must keep both in step; otherwise GetType
        /// would name a kind whose parameter object Load then rejects.
        /// </summary>
        private abstract class SystemPresetReverbHi : SystemPreset
        {
            public SystemPresetReverbHi(string key)
                : base(key)
            {
            }

            public override ToolSoundEffectType Type { get { return ToolSoundEffectType.ReverbHi; } }
        }

        /// <summary>
        /// Every subclass reports ReverbStd and, in Load, requires a ReverbStdParameterCafe.
        /// </summary>
        private abstract class SystemPresetReverbStd : SystemPreset
        {
            public SystemPresetReverbStd(string key)
                : base(key)
            {
            }

            public override ToolSoundEffectType Type { get { return ToolSoundEffectType.ReverbStd; } }
        }

        /// <summary>
        /// Every subclass reports Chorus and, in Load, requires a ChorusParameterCafe.
        /// </summary>
        private abstract class SystemPresetChorus : SystemPreset
        {
            public SystemPresetChorus(string key)
                : base(key)
            {
            }

            public override ToolSoundEffectType Type { get { return ToolSoundEffectType.Chorus; } }
        }

        /// <summary>
        /// Every subclass reports Delay and, in Load, requires a DelayParameterCafe.
        /// </summary>
        private abstract class SystemPresetDelay : SystemPreset
        {
            public SystemPresetDelay(string key)
                : base(key)
            {
            }

            public override ToolSoundEffectType Type { get { return ToolSoundEffectType.Delay; } }
        }

        /// <summary>
        /// Registered under "ReverbHi_OldType1", the first key added by the constructor.
        /// </summary>
        private class PresetReverbHiOldType1 : SystemPresetReverbHi
        {
            public PresetReverbHiOldType1()
                : base("ReverbHi_OldType1")
            {
            }

            /// <summary>
            /// Every preset's Load follows the same pattern. A null target throws
            /// ArgumentNullException, and a target that is not the expected parameter class throws
            /// ArgumentException. Only after both checks are properties assigned. Each assignment
            /// overwrites the target's value, and any property a preset does not name keeps what
            /// target already held.
            /// </summary>
            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                // The as operator gives null instead of throwing for an object of another type,
                // and the next check turns that null into ArgumentException. An instance of a
                // class derived from ReverbHiParameterCafe passes.
                var parameter = target as ReverbHiParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                // Across the ReverbHi presets, EarlyMode runs from 5 (MetalPipe) to 40 (OldType2,
                // LargeRoom, Cavernous and Cathedral).
                parameter.EarlyMode = 30;
                // PreDelayTimeMax is 0.05 in every reverb preset of both kinds. It is assigned
                // before PreDelayTime, and each PreDelayTime lies between 0.0 and 0.05, so no
                // preset sets the time above the maximum it has just assigned.
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.03f;
                // FusedMode pairs the presets: Type1 for both OldType presets, Type2 for the metal
                // ones, Type3 for small and medium room, Type4 for large and long room, Type5 for
                // both halls and Type6 for cavernous and cathedral.
                parameter.FusedMode = ToolSoundFusedMode.Type1;
                parameter.FusedTime = 1.5f;
                parameter.Coloration = 0.5f;
                parameter.Damping = 0.5f;
                // Crosstalk is 0.1 in every ReverbHi preset, and no ReverbStd preset assigns it at
                // all.
                parameter.Crosstalk = 0.1f;
                // This is the only zero EarlyGain among the ReverbHi presets; the others use
                // values from 0.2 to 0.5.
                parameter.EarlyGain = 0.0f;
                parameter.FusedGain = 0.5f;
                // OutGain is 1.0 in every preset of all four kinds.
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Keeps OldType1's FusedMode Type1 but doubles FusedTime from 1.5 to 3.0. It also raises
        /// EarlyMode from 30 to 40, PreDelayTime from 0.03 to 0.05, Damping from 0.5 to 0.7 and
        /// EarlyGain from 0.0 to 0.4.
        /// </summary>
        private class PresetReverbHiOldType2 : SystemPresetReverbHi
        {
            public PresetReverbHiOldType2()
                : base("ReverbHi_OldType2")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbHiParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 40;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.05f;
                parameter.FusedMode = ToolSoundFusedMode.Type1;
                parameter.FusedTime = 3.0f;
                parameter.Coloration = 0.5f;
                parameter.Damping = 0.7f;
                parameter.Crosstalk = 0.1f;
                parameter.EarlyGain = 0.4f;
                parameter.FusedGain = 0.5f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Has the smallest ReverbHi settings: EarlyMode 5, PreDelayTime 0.0 and FusedTime 0.5 (the
        /// last shared with SmallRoom). Its Damping, 0.9, is the highest in the set.
        /// </summary>
        private class PresetReverbHiMetalPipe : SystemPresetReverbHi
        {
            public PresetReverbHiMetalPipe()
                : base("ReverbHi_MetalPipe")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbHiParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 5;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.0f;
                parameter.FusedMode = ToolSoundFusedMode.Type2;
                parameter.FusedTime = 0.50f;
                parameter.Coloration = 0.5f;
                parameter.Damping = 0.9f;
                parameter.Crosstalk = 0.1f;
                parameter.EarlyGain = 0.2f;
                parameter.FusedGain = 0.3f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Shares FusedMode Type2, Coloration 0.5 and FusedGain 0.3 with MetalPipe, but lengthens
        /// FusedTime from 0.5 to 3.0 and raises EarlyMode from 5 to 35.
        /// </summary>
        private class PresetReverbHiMetalTank : SystemPresetReverbHi
        {
            public PresetReverbHiMetalTank()
                : base("ReverbHi_MetalTank")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbHiParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 35;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.03f;
                parameter.FusedMode = ToolSoundFusedMode.Type2;
                parameter.FusedTime = 3.0f;
                parameter.Coloration = 0.5f;
                parameter.Damping = 0.8f;
                parameter.Crosstalk = 0.1f;
                parameter.EarlyGain = 0.25f;
                parameter.FusedGain = 0.3f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// The four room presets step FusedTime up by 0.5 each: SmallRoom 0.5, MediumRoom 1.0,
        /// LargeRoom 1.5 and LongRoom 2.0. All four keep Coloration 0.6 and Damping 0.4.
        /// </summary>
        private class PresetReverbHiSmallRoom : SystemPresetReverbHi
        {
            public PresetReverbHiSmallRoom()
                : base("ReverbHi_SmallRoom")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbHiParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 25;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.01f;
                parameter.FusedMode = ToolSoundFusedMode.Type3;
                parameter.FusedTime = 0.50f;
                parameter.Coloration = 0.6f;
                parameter.Crosstalk = 0.1f;
                parameter.Damping = 0.4f;
                parameter.EarlyGain = 0.3f;
                parameter.FusedGain = 0.3f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Differs from SmallRoom only in EarlyMode (25 to 30), PreDelayTime (0.01 to 0.02) and
        /// FusedTime (0.5 to 1.0).
        /// </summary>
        private class PresetReverbHiMediumRoom : SystemPresetReverbHi
        {
            public PresetReverbHiMediumRoom()
                : base("ReverbHi_MediumRoom")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbHiParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 30;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.02f;
                parameter.FusedMode = ToolSoundFusedMode.Type3;
                parameter.FusedTime = 1.0f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.4f;
                parameter.Crosstalk = 0.1f;
                parameter.EarlyGain = 0.3f;
                parameter.FusedGain = 0.3f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Compared with MediumRoom, switches to FusedMode Type4, raises EarlyMode to 40, lowers
        /// EarlyGain from 0.3 to 0.25 and raises FusedGain from 0.3 to 0.35.
        /// </summary>
        private class PresetReverbHiLargeRoom : SystemPresetReverbHi
        {
            public PresetReverbHiLargeRoom()
                : base("ReverbHi_LargeRoom")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbHiParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 40;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.03f;
                parameter.FusedMode = ToolSoundFusedMode.Type4;
                parameter.FusedTime = 1.5f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.4f;
                parameter.Crosstalk = 0.1f;
                parameter.EarlyGain = 0.25f;
                parameter.FusedGain = 0.35f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Uses the lowest EarlyMode of any room preset, 20. Its FusedGain of 0.45 matches both
        /// hall presets.
        /// </summary>
        private class PresetReverbHiLongRoom : SystemPresetReverbHi
        {
            public PresetReverbHiLongRoom()
                : base("ReverbHi_LongRoom")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbHiParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 20;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.02f;
                parameter.FusedMode = ToolSoundFusedMode.Type4;
                parameter.FusedTime = 2.0f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.4f;
                parameter.Crosstalk = 0.1f;
                parameter.EarlyGain = 0.3f;
                parameter.FusedGain = 0.45f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Matches LongRoom's FusedTime 2.0 and FusedGain 0.45 but uses FusedMode Type5, EarlyMode
        /// 25 and EarlyGain 0.35.
        /// </summary>
        private class PresetReverbHiSmallHall : SystemPresetReverbHi
        {
            public PresetReverbHiSmallHall()
                : base("ReverbHi_SmallHall")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbHiParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 25;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.01f;
                parameter.FusedMode = ToolSoundFusedMode.Type5;
                parameter.FusedTime = 2.0f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.4f;
                parameter.Crosstalk = 0.1f;
                parameter.EarlyGain = 0.35f;
                parameter.FusedGain = 0.45f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Damping 0.3, shared only with Cathedral, is the lowest in the ReverbHi set. FusedTime
        /// rises from SmallHall's 2.0 to 3.0.
        /// </summary>
        private class PresetReverbHiLargeHall : SystemPresetReverbHi
        {
            public PresetReverbHiLargeHall()
                : base("ReverbHi_LargeHall")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbHiParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 35;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.02f;
                parameter.FusedMode = ToolSoundFusedMode.Type5;
                parameter.FusedTime = 3.0f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.3f;
                parameter.Crosstalk = 0.1f;
                parameter.EarlyGain = 0.3f;
                parameter.FusedGain = 0.45f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// EarlyGain 0.5 is the highest in the ReverbHi set, paired with FusedTime 4.0 and the
        /// maximum PreDelayTime of 0.05.
        /// </summary>
        private class PresetReverbHiCavernous : SystemPresetReverbHi
        {
            public PresetReverbHiCavernous()
                : base("ReverbHi_Cavernous")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbHiParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 40;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.05f;
                parameter.FusedMode = ToolSoundFusedMode.Type6;
                parameter.FusedTime = 4.0f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.7f;
                parameter.Crosstalk = 0.1f;
                parameter.EarlyGain = 0.5f;
                parameter.FusedGain = 0.5f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Has FusedTime 5.0, the longest of any reverb preset. It keeps Cavernous's EarlyMode,
        /// PreDelayTime and FusedMode and lowers Damping from 0.7 to 0.3.
        /// </summary>
        private class PresetReverbHiCathedral : SystemPresetReverbHi
        {
            public PresetReverbHiCathedral()
                : base("ReverbHi_Cathedral")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbHiParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 40;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.05f;
                parameter.FusedMode = ToolSoundFusedMode.Type6;
                parameter.FusedTime = 5.0f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.3f;
                parameter.Crosstalk = 0.1f;
                parameter.EarlyGain = 0.35f;
                parameter.FusedGain = 0.5f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Each ReverbStd preset matches the ReverbHi preset of the same name value for value, with
        /// two exceptions. Crosstalk is never assigned here. SmallHall and LargeHall set
        /// PreDelayTime to 0.02 and 0.03, where their ReverbHi versions use 0.01 and 0.02. An edit
        /// to one set of values may need the same edit in the other.
        /// </summary>
        private class PresetReverbStdOldType1 : SystemPresetReverbStd
        {
            public PresetReverbStdOldType1()
                : base("ReverbStd_OldType1")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                // Accepts only a ReverbStdParameterCafe or a class derived from it; any other
                // parameter object passed with a ReverbStd_ key ends in ArgumentException.
                var parameter = target as ReverbStdParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 30;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.03f;
                parameter.FusedMode = ToolSoundFusedMode.Type1;
                parameter.FusedTime = 1.5f;
                parameter.Coloration = 0.5f;
                parameter.Damping = 0.5f;
                parameter.EarlyGain = 0.0f;
                parameter.FusedGain = 0.5f;
                // Ten properties are assigned here, against eleven in the ReverbHi presets.
                // Whatever Crosstalk-like state target holds is left as it was.
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Same values as PresetReverbHiOldType2 apart from the missing Crosstalk assignment.
        /// </summary>
        private class PresetReverbStdOldType2 : SystemPresetReverbStd
        {
            public PresetReverbStdOldType2()
                : base("ReverbStd_OldType2")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbStdParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 40;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.05f;
                parameter.FusedMode = ToolSoundFusedMode.Type1;
                parameter.FusedTime = 3.0f;
                parameter.Coloration = 0.5f;
                parameter.Damping = 0.7f;
                parameter.EarlyGain = 0.4f;
                parameter.FusedGain = 0.5f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Same values as PresetReverbHiMetalPipe; FusedTime is written 0.5 here and 0.50 there,
        /// which is the same float.
        /// </summary>
        private class PresetReverbStdMetalPipe : SystemPresetReverbStd
        {
            public PresetReverbStdMetalPipe()
                : base("ReverbStd_MetalPipe")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbStdParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 5;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.0f;
                parameter.FusedMode = ToolSoundFusedMode.Type2;
                parameter.FusedTime = 0.5f;
                parameter.Coloration = 0.5f;
                parameter.Damping = 0.9f;
                parameter.EarlyGain = 0.2f;
                parameter.FusedGain = 0.3f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Same values as PresetReverbHiMetalTank, including the 0.25 EarlyGain.
        /// </summary>
        private class PresetReverbStdMetalTank : SystemPresetReverbStd
        {
            public PresetReverbStdMetalTank()
                : base("ReverbStd_MetalTank")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbStdParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 35;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.03f;
                parameter.FusedMode = ToolSoundFusedMode.Type2;
                parameter.FusedTime = 3.0f;
                parameter.Coloration = 0.5f;
                parameter.Damping = 0.8f;
                parameter.EarlyGain = 0.25f;
                parameter.FusedGain = 0.3f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Same values as PresetReverbHiSmallRoom.
        /// </summary>
        private class PresetReverbStdSmallRoom : SystemPresetReverbStd
        {
            public PresetReverbStdSmallRoom()
                : base("ReverbStd_SmallRoom")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbStdParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 25;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.01f;
                parameter.FusedMode = ToolSoundFusedMode.Type3;
                parameter.FusedTime = 0.5f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.4f;
                parameter.EarlyGain = 0.3f;
                parameter.FusedGain = 0.3f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Same values as PresetReverbHiMediumRoom.
        /// </summary>
        private class PresetReverbStdMediumRoom : SystemPresetReverbStd
        {
            public PresetReverbStdMediumRoom()
                : base("ReverbStd_MediumRoom")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbStdParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 30;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.02f;
                parameter.FusedMode = ToolSoundFusedMode.Type3;
                parameter.FusedTime = 1.0f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.4f;
                parameter.EarlyGain = 0.3f;
                parameter.FusedGain = 0.3f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Same values as PresetReverbHiLargeRoom.
        /// </summary>
        private class PresetReverbStdLargeRoom : SystemPresetReverbStd
        {
            public PresetReverbStdLargeRoom()
                : base("ReverbStd_LargeRoom")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbStdParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 40;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.03f;
                parameter.FusedMode = ToolSoundFusedMode.Type4;
                parameter.FusedTime = 1.5f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.4f;
                parameter.EarlyGain = 0.25f;
                parameter.FusedGain = 0.35f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Same values as PresetReverbHiLongRoom.
        /// </summary>
        private class PresetReverbStdLongRoom : SystemPresetReverbStd
        {
            public PresetReverbStdLongRoom()
                : base("ReverbStd_LongRoom")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbStdParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 20;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.02f;
                parameter.FusedMode = ToolSoundFusedMode.Type4;
                parameter.FusedTime = 2.0f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.4f;
                parameter.EarlyGain = 0.3f;
                parameter.FusedGain = 0.45f;
                parameter.OutGain = 1.0f;
            }
        }

        private class PresetReverbStdSmallHall : SystemPresetReverbStd
        {
            public PresetReverbStdSmallHall()
                : base("ReverbStd_SmallHall")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbStdParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 25;
                parameter.PreDelayTimeMax = 0.05f;
                // 0.02 here against 0.01 in PresetReverbHiSmallHall; every other value matches
                // that preset.
                parameter.PreDelayTime = 0.02f;
                parameter.FusedMode = ToolSoundFusedMode.Type5;
                parameter.FusedTime = 2.0f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.4f;
                parameter.EarlyGain = 0.35f;
                parameter.FusedGain = 0.45f;
                parameter.OutGain = 1.0f;
            }
        }

        private class PresetReverbStdLargeHall : SystemPresetReverbStd
        {
            public PresetReverbStdLargeHall()
                : base("ReverbStd_LargeHall")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbStdParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 35;
                parameter.PreDelayTimeMax = 0.05f;
                // 0.03 here against 0.02 in PresetReverbHiLargeHall; every other value matches
                // that preset.
                parameter.PreDelayTime = 0.03f;
                parameter.FusedMode = ToolSoundFusedMode.Type5;
                parameter.FusedTime = 3.0f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.3f;
                parameter.EarlyGain = 0.3f;
                parameter.FusedGain = 0.45f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Same values as PresetReverbHiCavernous.
        /// </summary>
        private class PresetReverbStdCavernous : SystemPresetReverbStd
        {
            public PresetReverbStdCavernous()
                : base("ReverbStd_Cavernous")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbStdParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 40;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.05f;
                parameter.FusedMode = ToolSoundFusedMode.Type6;
                parameter.FusedTime = 4.0f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.7f;
                parameter.EarlyGain = 0.5f;
                parameter.FusedGain = 0.5f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Same values as PresetReverbHiCathedral.
        /// </summary>
        private class PresetReverbStdCathedral : SystemPresetReverbStd
        {
            public PresetReverbStdCathedral()
                : base("ReverbStd_Cathedral")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ReverbStdParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.EarlyMode = 40;
                parameter.PreDelayTimeMax = 0.05f;
                parameter.PreDelayTime = 0.05f;
                parameter.FusedMode = ToolSoundFusedMode.Type6;
                parameter.FusedTime = 5.0f;
                parameter.Coloration = 0.6f;
                parameter.Damping = 0.3f;
                parameter.EarlyGain = 0.35f;
                parameter.FusedGain = 0.5f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Chorus presets assign five properties: DelayTime, Depth, Rate, Feedback and OutGain.
        /// Across the nine presets, DelayTime runs from 0.3 (Flanger2) to 50.0 (Wobble2) and Rate
        /// from 0.1 (Type1) to 2.0 (Flanger2 and Wobble2).
        /// </summary>
        private class PresetChorusType1 : SystemPresetChorus
        {
            public PresetChorusType1()
                : base("Chorus_Type1")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                // Accepts only a ChorusParameterCafe or a class derived from it.
                var parameter = target as ChorusParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.DelayTime = 20.0f;
                parameter.Depth = 0.6f;
                parameter.Rate = 0.1f;
                // Feedback is 0.0 here, as in Type3 and Wobble1; the remaining chorus presets use
                // values from 0.1 to 0.9.
                parameter.Feedback = 0.0f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Moving from Type1 to Type2 to Type3, DelayTime rises from 20.0 to 30.0 to 40.0, Depth
        /// falls from 0.6 to 0.3 to 0.1 and Rate rises from 0.1 to 0.5 to 1.5.
        /// </summary>
        private class PresetChorusType2 : SystemPresetChorus
        {
            public PresetChorusType2()
                : base("Chorus_Type2")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ChorusParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.DelayTime = 30.0f;
                parameter.Depth = 0.3f;
                parameter.Rate = 0.5f;
                parameter.Feedback = 0.1f;
                parameter.OutGain = 1.0f;
            }
        }

        private class PresetChorusType3 : SystemPresetChorus
        {
            public PresetChorusType3()
                : base("Chorus_Type3")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ChorusParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.DelayTime = 40.0f;
                parameter.Depth = 0.1f;
                parameter.Rate = 1.5f;
                parameter.Feedback = 0.0f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// The two flanger presets pair a DelayTime below 1.0 (0.8 and 0.3) with Depth 0.9 and high
        /// Feedback (0.9 and 0.8). Every other chorus preset uses a DelayTime of 20.0 or more.
        /// </summary>
        private class PresetChorusFlanger1 : SystemPresetChorus
        {
            public PresetChorusFlanger1()
                : base("Chorus_Flanger1")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ChorusParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.DelayTime = 0.8f;
                parameter.Depth = 0.9f;
                parameter.Rate = 0.5f;
                // 0.9 is the highest Feedback of any chorus preset.
                parameter.Feedback = 0.9f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Compared with Flanger1, shortens DelayTime from 0.8 to 0.3, quadruples Rate from 0.5 to
        /// 2.0 and lowers Feedback from 0.9 to 0.8.
        /// </summary>
        private class PresetChorusFlanger2 : SystemPresetChorus
        {
            public PresetChorusFlanger2()
                : base("Chorus_Flanger2")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ChorusParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.DelayTime = 0.3f;
                parameter.Depth = 0.9f;
                parameter.Rate = 2.0f;
                parameter.Feedback = 0.8f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Echo1 and Echo2 keep Feedback high (0.7 and 0.8) at DelayTime 30.0 and 40.0. Echo1 uses
        /// the low Depth 0.1 also found in Type3.
        /// </summary>
        private class PresetChorusEcho1 : SystemPresetChorus
        {
            public PresetChorusEcho1()
                : base("Chorus_Echo1")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ChorusParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.DelayTime = 30.0f;
                parameter.Depth = 0.1f;
                parameter.Rate = 0.5f;
                parameter.Feedback = 0.7f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Raises Echo1's Depth from 0.1 to 0.8 and its Rate from 0.5 to 1.0.
        /// </summary>
        private class PresetChorusEcho2 : SystemPresetChorus
        {
            public PresetChorusEcho2()
                : base("Chorus_Echo2")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ChorusParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.DelayTime = 40.0f;
                parameter.Depth = 0.8f;
                parameter.Rate = 1.0f;
                parameter.Feedback = 0.8f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Differs from Echo2 only in Rate (1.0 to 1.5) and Feedback (0.8 to 0.0).
        /// </summary>
        private class PresetChorusWobble1 : SystemPresetChorus
        {
            public PresetChorusWobble1()
                : base("Chorus_Wobble1")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ChorusParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.DelayTime = 40.0f;
                parameter.Depth = 0.8f;
                parameter.Rate = 1.5f;
                parameter.Feedback = 0.0f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Uses the largest DelayTime (50.0) and Depth (1.0) among the chorus presets, with Rate
        /// 2.0 and Feedback 0.3.
        /// </summary>
        private class PresetChorusWobble2 : SystemPresetChorus
        {
            public PresetChorusWobble2()
                : base("Chorus_Wobble2")
            {
            }

            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as ChorusParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.DelayTime = 50.0f;
                parameter.Depth = 1.0f;
                parameter.Rate = 2.0f;
                parameter.Feedback = 0.3f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Delay presets assign MaxDelayTime 100.0 before DelayTime, and every DelayTime they use
        /// (80.0, 40.0, 0.1 and 0.5) stays below that maximum.
        /// </summary>
        private class PresetDelayType1 : SystemPresetDelay
        {
            public PresetDelayType1()
                : base("Delay_Type1")
            {
            }
            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                // Accepts only a DelayParameterCafe or a class derived from it.
                var parameter = target as DelayParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.MaxDelayTime = 100.0f;
                parameter.DelayTime = 80.0f;
                parameter.Feedback = 0.6f;
                // LPF is 1.0 here and in Flange1, and lower in the other two Delay presets (0.4 in
                // Type2, 0.7 in Flange2).
                parameter.LPF = 1.0f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Halves Type1's DelayTime from 80.0 to 40.0 and lowers Feedback from 0.6 to 0.5 and LPF
        /// from 1.0 to 0.4.
        /// </summary>
        private class PresetDelayType2 : SystemPresetDelay
        {
            public PresetDelayType2()
                : base("Delay_Type2")
            {
            }
            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as DelayParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.MaxDelayTime = 100.0f;
                parameter.DelayTime = 40.0f;
                parameter.Feedback = 0.5f;
                parameter.LPF = 0.4f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// The flange presets keep MaxDelayTime 100.0 but use a DelayTime of only 0.1 or 0.5, with
        /// the same Feedback 0.6 as Type1.
        /// </summary>
        private class PresetDelayFlange1 : SystemPresetDelay
        {
            public PresetDelayFlange1()
                : base("Delay_Flange1")
            {
            }
            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as DelayParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                parameter.MaxDelayTime = 100.0f;
                // 0.1 is the smallest DelayTime of the Delay presets, one eight-hundredth of
                // Type1's 80.0.
                parameter.DelayTime = 0.1f;
                parameter.Feedback = 0.6f;
                parameter.LPF = 1.0f;
                parameter.OutGain = 1.0f;
            }
        }

        /// <summary>
        /// Differs from Flange1 only in DelayTime (0.1 to 0.5) and LPF (1.0 to 0.7).
        /// </summary>
        private class PresetDelayFlange2 : SystemPresetDelay
        {
            public PresetDelayFlange2()
                : base("Delay_Flange2")
            {
            }
            public override void Load(EffectParameterCafe target)
            {
                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                var parameter = target as DelayParameterCafe;

                if (parameter == null)
                {
                    throw new ArgumentException("invalid parameter");
                }

                // All four Delay presets assign the same MaxDelayTime, so switching between them
                // leaves that maximum unchanged.
                parameter.MaxDelayTime = 100.0f;
                parameter.DelayTime = 0.5f;
                parameter.Feedback = 0.6f;
                parameter.LPF = 0.7f;
                parameter.OutGain = 1.0f;
            }
        }
    }
}
