/*
 * Tests for effect parameter sets: selecting a kind, loading presets, the XML round trip, the
 * binary layout and sending to a target. Every preset key must load only into the parameter class
 * of its own kind. Each change to a set raises EffectParameterChanged. Saved collections must come
 * back with the same kinds and property values. Every kind writes 56 bytes, starting with bus,
 * index and kind. Choose creates a set, adds it to a collection, selects a kind and can load a
 * preset. Values turns a parameter's own writable properties into one string, which is used to
 * compare parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using BraraTia.Cafe.Preview.MCS;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Preview;
using BraraTia.SoundMaker.Preview.MCS;
using Cyletec.Alto.Foundation.Communications;
using MELRATRO.ProtocolSound;
using Xunit;

/// <summary>
/// エフェクト (パラメータの種類・プリセット・XML・送信) のテストです。
/// </summary>
[Collection("Global")]
public class EffectTests
{
    /// <summary>
    /// Twelve reverb names each yield a ReverbHi_ and a ReverbStd_ key, giving 24; with the 13
    /// chorus and delay keys there are 37 in all.
    /// </summary>
    private static readonly string[] PresetKeys =
        new[] { "OldType1", "OldType2", "MetalPipe", "MetalTank", "SmallRoom", "MediumRoom", "LargeRoom",
                "LongRoom", "SmallHall", "LargeHall", "Cavernous", "Cathedral" }
        .SelectMany(name => new[] { "ReverbHi_" + name, "ReverbStd_" + name })
        .Concat(new[] { "Chorus_Type1", "Chorus_Type2", "Chorus_Type3", "Chorus_Flanger1", "Chorus_Flanger2",
                        "Chorus_Echo1", "Chorus_Echo2", "Chorus_Wobble1", "Chorus_Wobble2",
                        "Delay_Type1", "Delay_Type2", "Delay_Flange1", "Delay_Flange2" })
        .ToArray();

    /// <summary>
    /// The kinds that have presets; each key must be rejected by every one of these except its own.
    /// </summary>
    private static readonly ToolSoundEffectType[] PresetKinds =
        { ToolSoundEffectType.ReverbHi, ToolSoundEffectType.ReverbStd, ToolSoundEffectType.Chorus, ToolSoundEffectType.Delay };

    /// <summary>パラメータの種類ごとの値 (プロパティ名=値) を並べます。</summary>
    private static string Values(EffectParameterCafe parameter)
    {
        // DeclaredOnly leaves out inherited properties and CanWrite leaves out computed ones, so
        // only the kind's own settings are compared.
        return string.Join(" ", parameter.GetType()
            .GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(p => p.CanWrite)
            .Select(p => p.Name + "=" + p.GetValue(parameter)));
    }

    private static EffectParameterSetCafe Choose(
        EffectParameterCollectionCafe sets, ToolSoundAuxBusType bus, uint index, ToolSoundEffectType kind, string preset)
    {
        var set = new EffectParameterSetCafe(new EffectIDCafe(bus, index));
        sets.Add(set);
        set.Select(kind);
        // A null preset keeps the values the selected kind starts with.
        if (preset != null)
        {
            EffectSystemPresetLoaderCafe.Instance.Load(preset, set.Selected);
        }
        return set;
    }

    [Fact]
    public void ChosenPresetReachesTheTargetOnceAfterEachChange()
    {
        int port = CafeTargetProcess.FreePort();

        using (var target = new CafeTargetProcess(port))
        {
            HostIOCafePortMappingChannel.PortMappingPort = port;
            PreviewManagerCafe.Instance.InvokeControl = null;
            var manager = new PreviewPlayerManagerCafe();
            manager.Initialize();
            try
            {
                // 選んでプリセットを読む: 繋がっていなければ何も送らず、失敗もしない
                var sets = new EffectParameterCollectionCafe();
                MCSSound.Instance.EffectParameters = sets;
                EffectParameterSetCafe set = Choose(sets, ToolSoundAuxBusType.AuxB, 1, ToolSoundEffectType.Chorus, "Chorus_Echo2");
                // The link is not up yet, so this call only has to return without throwing.
                MCSSound.Instance.SetEffectParameters();

                // 繋がるとエフェクトの監視が送り、ターゲットが応答する
                Assert.True(MCSViewerLink.Connect(), CommManager.Instance.LastError);
                // The target prints the received values; these match the Chorus_Echo2 preset.
                target.WaitFor("AuxB 1 Chorus DelayTime=40 Depth=0.8 Rate=1 Feedback=0.8 OutGain=1");
                target.WaitFor("SetEffectParameters ack count=1");

                ((ChorusParameterCafe)set.Selected).Rate = 2.5f;
                target.WaitFor("AuxB 1 Chorus DelayTime=40 Depth=0.8 Rate=2.5 Feedback=0.8 OutGain=1");

                // 変更が無ければそれ以上送らない
                Thread.Sleep(300);
                MCSSound.Instance.SetEffectParameters();
                Thread.Sleep(300);
                // Two sends in total, on connect and after the Rate change; the explicit call with
                // nothing changed adds none.
                Assert.Equal(2, target.Count("tool: SetEffectParameters device=0 count=1 itemSize=56"));
            }
            finally
            {
                MCSViewerLink.Disconnect();
                manager.Uninitialize();
            }
        }
    }

    [Fact]
    public void EveryPresetLoadsIntoItsKindOnlyAndChangesAreSignalled()
    {
        var loader = EffectSystemPresetLoaderCafe.Instance;
        foreach (var key in PresetKeys)
        {
            var kind = loader.GetType(key);
            // For example, "ReverbStd_Cathedral" must report ReverbStd.
            Assert.StartsWith(kind + "_", key);

            var set = new EffectParameterSetCafe(new EffectIDCafe(ToolSoundAuxBusType.AuxB, 1));
            int changes = 0;
            set.EffectParameterChanged += (s, e) => changes++;

            // Select returns the object that becomes Selected and raises exactly one change.
            Assert.Same(set.Select(kind), set.Selected);
            Assert.Equal(1, changes);
            Assert.Equal(kind + "ParameterCafe", set.Selected.GetType().Name);

            loader.Load(key, set.Selected);
            // A preset sets several values, so it must raise more than one change.
            Assert.True(changes > 1, key);

            changes = 0;
            loader.Load(key, set.Selected);
            // Loading the same preset again changes no value and must raise no event.
            Assert.Equal(0, changes);

            // None is added to the list, so loading a preset into the parameter of no effect is
            // rejected too.
            foreach (var other in PresetKinds.Where(k => k != kind).Concat(new[] { ToolSoundEffectType.None }))
            {
                var error = Assert.Throws<ArgumentException>(() => loader.Load(key, set.GetParameter(other)));
                Assert.Equal("invalid parameter", error.Message);
            }
        }
    }

    [Fact]
    public void SavedSetsLoadBackWithTheirKindsAndValues()
    {
        var sets = new EffectParameterCollectionCafe();
        Choose(sets, ToolSoundAuxBusType.AuxA, 0, ToolSoundEffectType.ReverbHi, "ReverbHi_SmallHall");
        ((ReverbHiParameterCafe)sets[0].Selected).Crosstalk = 0.25f;
        Choose(sets, ToolSoundAuxBusType.AuxA, 1, ToolSoundEffectType.ReverbStd, "ReverbStd_Cathedral");
        Choose(sets, ToolSoundAuxBusType.AuxB, 0, ToolSoundEffectType.Chorus, "Chorus_Echo2");
        Choose(sets, ToolSoundAuxBusType.AuxC, 0, ToolSoundEffectType.Delay, "Delay_Flange1");
        ((DelayParameterCafe)sets[3].Selected).DelayTime = 12.345f;
        // MultiChannelDelay and None have no preset; they check that kinds without one still
        // round-trip.
        Choose(sets, ToolSoundAuxBusType.AuxC, 1, ToolSoundEffectType.MultiChannelDelay, null);
        Choose(sets, ToolSoundAuxBusType.AuxB, 1, ToolSoundEffectType.None, null);

        // A unique name keeps runs from sharing or overwriting the same file.
        var path = Path.Combine(Path.GetTempPath(), "EffectTests_" + Guid.NewGuid() + ".xml");
        try
        {
            sets.Save(path);
            var loaded = new EffectParameterCollectionCafe();
            loaded.Load(path);

            Assert.Equal(sets.Count, loaded.Count);
            foreach (var set in sets)
            {
                var back = loaded.Find(set.ID);
                Assert.NotNull(back);
                Assert.Equal(set.Selected.EffectType, back.Selected.EffectType);
                // Compares every own writable property at once through the Values string.
                Assert.Equal(Values(set.Selected), Values(back.Selected));
            }
            // 0.8 comes from the Chorus_Echo2 preset.
            Assert.Equal(0.8f, ((ChorusParameterCafe)loaded.Find(sets[2].ID).Selected).Feedback);
            Assert.Equal(12.345f, ((DelayParameterCafe)loaded.Find(sets[3].ID).Selected).DelayTime);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void EachKindWritesSizeBytesWithTheCommonPartFirst()
    {
        // Includes None, which must also write a full 56-byte record.
        foreach (ToolSoundEffectType kind in Enum.GetValues(typeof(ToolSoundEffectType)))
        {
            var set = new EffectParameterSetCafe(new EffectIDCafe(ToolSoundAuxBusType.AuxC, 3));
            var parameter = set.Select(kind);
            var stream = new MemoryStream();
            var writer = new ProtocolSoundWriter(stream);
            parameter.Write(writer);
            writer.Flush();
            var bytes = stream.ToArray();

            Assert.Equal(56u, parameter.Size);
            Assert.Equal((int)parameter.Size, bytes.Length);
            // Big-endian words: AuxC is written as 2, index 3 as 3, then the kind's enum value in
            // the last byte.
            Assert.Equal(new byte[] { 0, 0, 0, 2, 0, 0, 0, 3, 0, 0, 0, (byte)kind }, bytes.Take(12).ToArray());
        }

        var delay = new DelayParameterCafe(new EffectIDCafe(ToolSoundAuxBusType.AuxA, 0)) { MaxDelayTime = 1.0f };
        var delayStream = new MemoryStream();
        var delayWriter = new ProtocolSoundWriter(delayStream);
        delay.Write(delayWriter);
        delayWriter.Flush();
        // Bytes 12 to 15 hold MaxDelayTime as a big-endian IEEE 754 float: 1.0f is 3F 80 00 00.
        Assert.Equal(new byte[] { 0x3f, 0x80, 0, 0 }, delayStream.ToArray().Skip(12).Take(4).ToArray());
    }
}
