// Cafe 開発機のサウンドビューワの代替: ツールチャンネル(ツールからのパケットを受けて状態を変え、応答をビューワチャンネルで返す)。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CafeTarget
{
    /// <summary>
    /// ツールチャンネルです。種類ごとのハンドラ(Handlers)でパケットを処理し、内容を表示します。
    /// エフェクトのパケットは ToolChannel.Effect.cs の AddEffectHandlers で追加します。
    /// </summary>
    public partial class ToolChannel
    {
        private static readonly string[] ParameterNames =
        {
            "previewPlayerIndex", "volume", "pitch", "pan", "surroundPan", "mainPan", "mainSurroundPan", "drcPan",
            "drcSurroundPan", "lpfFrequency", "biquadType", "biquadValue", "startOffsetTime", "mainOutEnabled",
            "drcOutEnabled", "remote0OutEnabled", "remote1OutEnabled", "remote2OutEnabled", "remote3OutEnabled",
            "mainOutVolume", "drcOutVolume", "remote0OutVolume", "remote1OutVolume", "remote2OutVolume",
            "remote3OutVolume", "mainSend", "effectAuxASend", "effectAuxBSend", "effectAuxCSend", "mainMainSend",
            "mainEffectAuxASend", "mainEffectAuxBSend", "mainEffectAuxCSend", "drcMainSend", "drcEffectAuxASend",
            "drcEffectAuxBSend", "drcEffectAuxCSend", "fadeInFrames", "fadeOutFrames", "pauseFadeFrames",
        };

        // 整数で表示するパラメータの位置(それ以外は float)
        private static readonly int[] IntegerParameters = { 0, 10, 12, 13, 14, 15, 16, 17, 18, 37, 38, 39 };

        // 既定値が 1 のパラメータの位置(それ以外の既定値は 0)
        private static readonly int[] ParametersDefaultOne = { 1, 2, 13, 14, 19, 20, 21, 22, 23, 24 };

        private static readonly string[] OutputModeNames = { "Monaural", "Stereo", "Surround", "Dpl2" };

        private static readonly string[] VariableTypeNames = { "None", "Global", "Local", "Track" };

        private const int VariableContainerSize = 12 + Target.VariableCount * 4;

        private readonly Target _target;
        private readonly ViewerChannel _viewer;

        public ToolChannel(Target target, ViewerChannel viewer)
        {
            _target = target;
            _viewer = viewer;

            Handlers = new Dictionary<uint, Action<Packet>>
            {
                { 0x0101, p => Print("Version version=0x{0:x8}", p.U32(0)) },
                { 0x0102, p => { _target.Reset(); Print("Reset"); } },
                { 0x0330, p => Print("Play player={0} -> {1}", p.U32(0), Target.StateName(_target.Play(p.U32(0)))) },
                { 0x0331, p => Print("Pause player={0} -> {1}", p.U32(0), Target.StateName(_target.Pause(p.U32(0)))) },
                { 0x0332, p => Print("Stop player={0} -> {1}", p.U32(0), Target.StateName(_target.Stop(p.U32(0)))) },
                { 0x0333, SetSoundLabel },
                { 0x0343, GetSoundInformation },
                { 0x0352, SetPreviewPlayerParameter },
                { 0x0350, SetSeqVariables },
                { 0x0351, GetSeqVariables },
                { 0x0304, SetOutputMode },
            };
            AddEffectHandlers();
        }

        /// <summary>
        /// 種類ごとのハンドラです。
        /// </summary>
        public Dictionary<uint, Action<Packet>> Handlers { get; private set; }

        /// <summary>
        /// ビューワチャンネル(応答の送り先)です。
        /// </summary>
        public ViewerChannel Viewer
        {
            get { return _viewer; }
        }

        /// <summary>
        /// エフェクトのパケットのハンドラを Handlers に追加します(ToolChannel.Effect.cs)。
        /// </summary>
        partial void AddEffectHandlers();

        /// <summary>
        /// 接続が閉じるまでパケットを読んで処理します。
        /// </summary>
        public void Serve(Stream stream)
        {
            while (true)
            {
                byte[] header = Wire.ReadBytes(stream, 8);
                uint type = Wire.U32(header, 0) & 0x7FFFFFFF;
                var packet = new Packet(type, Wire.ReadBytes(stream, (int)Wire.U32(header, 4)));

                Action<Packet> handler;
                if (Handlers.TryGetValue(type, out handler))
                {
                    handler(packet);
                }
                else
                {
                    Print("unknown type=0x{0:x4} size={1} (skipped)", type, packet.Payload.Length);
                }
            }
        }

        /// <summary>
        /// 受け取ったパケットを表示します。
        /// </summary>
        public static void Print(string format, params object[] args)
        {
            Console.WriteLine("tool: " + format, args);
        }

        private void SetSoundLabel(Packet p)
        {
            string label = Wire.Text(p.Payload, 4);
            uint state = _target.SetLabel(p.U32(0), label);
            Print("SetSoundLabel player={0} label=\"{1}\" -> {2}", p.U32(0), label, Target.StateName(state));
        }

        private void GetSoundInformation(Packet p)
        {
            uint[] states = _target.States();
            var payload = new MemoryStream();
            Wire.Put(payload, 12);
            Wire.Put(payload, states.Length);
            Wire.Put(payload, 4);
            foreach (uint state in states)
            {
                Wire.Put(payload, state);
            }
            bool print = Changed(p.Type, string.Join(" ", states));
            if (print)
            {
                Print("GetSoundInformation");
            }
            _viewer.Send(0x0343, payload.ToArray(), "SoundInformation " + string.Join(" ", states.Select(Target.StateName)), !print);
        }

        /// <summary>
        /// 定期的な問い合わせ(状態・変数)も毎回表示するときに true(既定は応答が前回と変わったときだけ表示)
        /// </summary>
        public static bool Verbose { get; set; }

        private readonly Dictionary<uint, string> _lastReplies = new Dictionary<uint, string>();

        /// <summary>
        /// 定期的な問い合わせの応答が前回と違えば(または Verbose なら)true を返します。
        /// </summary>
        private bool Changed(uint type, string reply)
        {
            string last;
            bool changed = !_lastReplies.TryGetValue(type, out last) || last != reply;
            _lastReplies[type] = reply;
            return changed || Verbose;
        }

        private void SetPreviewPlayerParameter(Packet p)
        {
            // プレイヤ番号と、既定値から変わっているものだけを表示する
            var fields = Enumerable.Range(0, ParameterNames.Length)
                .Where(i => i == 0 || (IntegerParameters.Contains(i) ? p.I32(i * 4) : p.F32(i * 4)) != (ParametersDefaultOne.Contains(i) ? 1 : 0))
                .Select(i => ParameterNames[i] + "=" + (IntegerParameters.Contains(i) ? p.I32(i * 4).ToString() : p.F32(i * 4).ToString("0.###")));
            string mute = string.Concat(Enumerable.Range(0, Target.TrackCount).Select(i => p.Payload[160 + i] != 0 ? "1" : "0"));
            string volume = string.Join(",", Enumerable.Range(0, Target.TrackCount).Select(i => p.F32(176 + i * 4).ToString("0.###")));
            Print("SetPreviewPlayerParameter {0} (others default)", string.Join(" ", fields));
            Print("  tracksMute={0} tracksVolume={1}", mute, volume);

            var payload = new MemoryStream();
            Wire.Put(payload, 0);
            _viewer.Send(0x0352, payload.ToArray(), "SetPreviewPlayerParameter ack player=" + p.U32(0));
        }

        private void SetSeqVariables(Packet p)
        {
            uint count = p.U32(4);
            Print("SetSeqVariables count={0}", count);
            for (int i = 0; i < count; i++)
            {
                int offset = 12 + i * VariableContainerSize;
                int[] values = Enumerable.Range(0, Target.VariableCount).Select(v => p.I32(offset + 12 + v * 4)).ToArray();
                _target.SetVariables(p.U32(offset), p.U32(offset + 4), p.U32(offset + 8), values);
                Print("  {0} values={1}", Container(p, offset), string.Join(" ", values.Select(v => v == Target.Unset ? "-" : v.ToString())));
            }
        }

        private void GetSeqVariables(Packet p)
        {
            uint count = p.U32(4);
            var payload = new MemoryStream();
            Wire.Put(payload, 12);
            Wire.Put(payload, count);
            Wire.Put(payload, VariableContainerSize);
            var texts = new List<string>();
            for (int i = 0; i < count; i++)
            {
                int offset = 12 + i * 12;
                int[] values = _target.GetVariables(p.U32(offset), p.U32(offset + 4), p.U32(offset + 8));
                payload.Write(p.Payload, offset, 12);
                foreach (int value in values)
                {
                    Wire.Put(payload, value);
                }
                texts.Add(Container(p, offset) + " values=" + string.Join(" ", values));
            }
            bool print = Changed(p.Type, string.Join("; ", texts));
            if (print)
            {
                Print("GetSeqVariables count={0}", count);
            }
            _viewer.Send(0x0351, payload.ToArray(), "SeqVariables " + string.Join("; ", texts), !print);
        }

        private void SetOutputMode(Packet p)
        {
            Print("SetOutputMode main={0} drc={1}", OutputMode(p.U32(0)), OutputMode(p.U32(4)));
        }

        private static string OutputMode(uint mode)
        {
            return mode < OutputModeNames.Length ? OutputModeNames[mode] : mode.ToString();
        }

        private static string Container(Packet p, int offset)
        {
            uint type = p.U32(offset);
            string name = type < VariableTypeNames.Length ? VariableTypeNames[type] : type.ToString();
            return string.Format("{0} player={1} track={2}", name, p.U32(offset + 4), (int)p.U32(offset + 8));
        }
    }
}
