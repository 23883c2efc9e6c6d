// Cafe 開発機のサウンドビューワの代替: エフェクトパラメータの設定パケット(SetEffectParameters)を受けて保持し、応答する。
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace CafeTarget
{
    public partial class ToolChannel
    {
        private const uint SetEffectParametersType = 0x0348;

        private static readonly string[] BusNames = { "AuxA", "AuxB", "AuxC" };

        private static readonly string[] EffectNames =
        {
            "None", "ReverbHi", "ReverbStd", "Chorus", "Delay", "MultiChannelReverb", "MultiChannelChorus", "MultiChannelDelay",
        };

        private static readonly string[] ReverbHiValues =
        {
            "EarlyMode", "PreDelayTimeMax", "PreDelayTime", "FusedMode", "FusedTime", "Coloration", "Damping", "Crosstalk",
            "EarlyGain", "FusedGain", "OutGain",
        };

        // 種類ごとの値の名前(並びはアイテムの 12 バイト目からの 4 バイトずつ。EarlyMode と FusedMode は整数、ほかは float)
        private static readonly Dictionary<uint, string[]> EffectValues = new Dictionary<uint, string[]>
        {
            { 1, ReverbHiValues },
            { 2, ReverbHiValues.Where(name => name != "Crosstalk").ToArray() },
            { 3, new[] { "DelayTime", "Depth", "Rate", "Feedback", "OutGain" } },
            { 4, new[] { "MaxDelayTime", "DelayTime", "Feedback", "LPF", "OutGain" } },
        };

        /// <summary>
        /// バスとインデックスごとに最後に受け取ったエフェクト("AuxA 0" → 種類と値)
        /// </summary>
        private readonly SortedDictionary<string, string> _effects = new SortedDictionary<string, string>();

        partial void AddEffectHandlers()
        {
            Handlers.Add(SetEffectParametersType, SetEffectParameters);
        }

        /// <summary>
        /// u32 デバイスタイプ、アイテムコンテナ(offsetForData, itemCount, itemSize)、56 バイトのアイテムを読みます。
        /// </summary>
        private void SetEffectParameters(Packet p)
        {
            uint count = p.U32(8);
            int itemSize = (int)p.U32(12);
            Print("SetEffectParameters device={0} count={1} itemSize={2}", p.U32(0), count, itemSize);

            for (int i = 0; i < count; i++)
            {
                int offset = 4 + (int)p.U32(4) + i * itemSize;
                string key = Name(BusNames, p.U32(offset)) + " " + p.U32(offset + 4);
                uint kind = p.U32(offset + 8);
                string[] names;
                EffectValues.TryGetValue(kind, out names);
                IEnumerable<string> values = (names ?? new string[0]).Select((name, v) => name + "=" + Value(p, name, offset + 12 + v * 4));
                string text = Name(EffectNames, kind) + " " + string.Join(" ", values);

                lock (_effects)
                {
                    _effects[key] = text;
                }
                Print("  {0} {1}", key, text);
            }

            int kept;
            lock (_effects)
            {
                kept = _effects.Count;
            }

            var payload = new MemoryStream();
            Wire.Put(payload, 0);
            _viewer.Send(SetEffectParametersType, payload.ToArray(), "SetEffectParameters ack count=" + count + " kept=" + kept);
        }

        private static string Value(Packet p, string name, int offset)
        {
            if (name == "EarlyMode")
            {
                return p.I32(offset).ToString(CultureInfo.InvariantCulture);
            }

            if (name == "FusedMode")
            {
                return "Type" + (p.U32(offset) + 1);
            }

            return p.F32(offset).ToString(CultureInfo.InvariantCulture);
        }

        private static string Name(string[] names, uint value)
        {
            return value < names.Length ? names[value] : value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
