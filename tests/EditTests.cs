/*
 * Tests for the real-time edit link, from a full session against a separate target process down to
 * single sync packets. The first test joins the host to a CafeTargetProcess on a free port. It
 * then checks connection events, the player type, heartbeat timeout and reconnection against lines
 * the target prints. The other tests build packets directly and check packet creation, timeout
 * resets and the parsing of sound handle info. Helpers encode and decode big-endian 32-bit words.
 * SreSyncPacket.TimeOut is static and shared, so each test that changes it puts it back to 3000 in
 * a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BraraTia.Cafe.Preview.MCS;
using BraraTia.Cafe.Preview.MCS.Ctrl;
using BraraTia.Cafe.Preview.MCS.Sync;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Windows.Forms;
using BraraTia.SoundMaker.Framework;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Sync;
using BraraTia.SoundMaker.Preview;
using BraraTia.SoundMaker.Preview.MCS;
using BraraTia.SoundMaker.Preview.Service;
using BraraTia.SoundMaker.Windows.Forms;
using Cyletec.Alto.Foundation.Communications;
using Xunit;

/// <summary>
/// リアルタイム編集(SndEdit)のリンク(sync・ctrl・func チャンネル)のテスト
/// </summary>
[Collection("Global")]
public class EditTests
{
    [Fact]
    public void SndEditLinkWithTheCafeTarget()
    {
        // Runs before the application object is built so that Assembly.GetEntryAssembly is not
        // null inside the test host.
        ExporterConsole.EnsureEntryAssembly();
        // The new object is not kept; later lines reach the application only through
        // ApplicationBase.Instance.
        new FormsApplicationCafe();
        ApplicationBase.Instance.ProjectService.Open(ExampleProject());
        // Takes the first component registered under this name; its Volume is edited later to
        // produce a changed item.
        var sound = (Sound)ApplicationBase.Instance.ProjectService.ComponentDictionary["WSD_Short"][0];
        new SndEditServiceCafe(new FormsBasedInvoker(null));

        int port = CafeTargetProcess.FreePort();
        using (var target = new CafeTargetProcess(port))
        {
            // Points the host's port-mapping channel at the same free port, so Connect reaches
            // this target and not some other one.
            HostIOCafePortMappingChannel.PortMappingPort = port;
            PreviewManagerCafe.Instance.InvokeControl = null;
            // 1500 ms shortens the wait after heartbeats stop; the finally block restores 3000.
            SreSyncPacket.TimeOut = 1500;
            var manager = new PreviewPlayerManagerCafe();
            manager.Initialize();
            var states = new List<ConnectionState>();
            // The list is appended under a lock because connection events need not arrive on the
            // test thread.
            MCSSound.Instance.SndEditConnectionChanged += (sender, e) => { lock (states) { states.Add(e.State); } };
            try
            {
                // リンク: プレイヤはビューワ用になり、ハートビートに応答する
                Assert.True(MCSSndEditLink.Connect(), CommManager.Instance.LastError);
                // Exactly one event is expected per Connect; a repeated Connected would fail here.
                Assert.Equal(new[] { ConnectionState.Connected }, states.ToArray());
                Assert.Equal(PreviewPlayerType.ViewerPlayer, manager.PreviewPlayerType);
                target.WaitFor("sync: heartbeat acknowledged");

                // ターゲットのサウンドハンドル情報が届く
                target.Input("handle 1 WSD_Loop paused");
                // WaitUntil polls; handle 1 lands at index 1, so the array length becomes 2 once
                // the info arrives.
                CafeTargetProcess.WaitUntil(() => UpdateSoundHandleInfoPacketCafe.SoundHandleInfos.Length == 2);
                Assert.Equal("WSD_Loop", UpdateSoundHandleInfoPacketCafe.SoundHandleInfos[1].Label);
                Assert.Equal(PreviewPlayerState.Paused, UpdateSoundHandleInfoPacketCafe.SoundHandleInfos[1].State);

                // エディタで変えたサウンドが次の問い合わせの応答に出る
                sound.Volume = 77;
                // The target prints the names returned by its next query, which shows that the
                // edit was picked up.
                target.WaitFor("sync: changed items: WSD_Short");

                // ハートビートが止まるとタイムアウトでリンクが切れ、プレイヤは PC に戻る
                target.Input("heartbeat off");
                CafeTargetProcess.WaitUntil(() => manager.PreviewPlayerType == PreviewPlayerType.PCPlayer);
                Assert.False(MCSSndEditLink.IsConnected);
                // Exactly two events so far; the timeout must raise Disconnected once and nothing
                // more.
                Assert.Equal(new[] { ConnectionState.Connected, ConnectionState.Disconnected }, states.ToArray());
                Assert.Contains("time out", CommManager.Instance.LastError);

                // 切断はすぐに切れる
                target.Input("heartbeat on");
                // Heartbeats are turned back on first, or the new link would time out again.
                Assert.True(MCSSndEditLink.Connect(), CommManager.Instance.LastError);
                MCSSndEditLink.Disconnect();
                Assert.Equal(PreviewPlayerType.PCPlayer, manager.PreviewPlayerType);
                Assert.Equal(ConnectionState.Disconnected, states.Last());
                // Four events: Connected, Disconnected from the timeout, Connected again and
                // Disconnected from the explicit call.
                Assert.Equal(4, states.Count);
            }
            finally
            {
                // Runs even when an assertion fails, so a later test does not start with the link
                // still open.
                MCSSndEditLink.Disconnect();
                SreSyncPacket.TimeOut = 3000;
                manager.Uninitialize();
            }
        }
    }

    [Fact]
    public void SyncPacketCreateAsksTheFactoriesAndAnswers()
    {
        new MCSSyncConnection(); // 静的コンストラクタがファクトリを登録する

        // 種類の最上位ビット(0x8000)は見ない。知らない種類は null
        Assert.IsType<SyncHeartbeatPacket>(SyncPacket.Create(new CommPacketHeader(0x0001, 0)));
        // 0x8002 with the top bit masked is type 2, which maps to QueryInvalidItemPacket.
        Assert.IsType<QueryInvalidItemPacket>(SyncPacket.Create(new CommPacketHeader(0x8002, 0)));
        Assert.Null(SyncPacket.Create(new CommPacketHeader(0x0003, 0)));
        // Neither 3 nor 0x80 has a registered factory, so Create returns null instead of throwing.
        Assert.Null(SyncPacket.Create(new CommPacketHeader(0x0080, 0)));

        // ハートビートの応答はヘッダのみ、問い合わせの応答は個数 + 名前
        Assert.Equal(new byte[] { 0, 0, 0, 1, 0, 0, 0, 0 }, Reply(0x0001));
        byte[] answer = Reply(0x0002);
        Assert.Equal(0x00000002u, U32(answer, 0));
        // The second word must equal the reply length minus the 8-byte header, e.g. 20 bytes in
        // total gives 12.
        Assert.Equal((uint)(answer.Length - 8), U32(answer, 4));
    }

    [Fact]
    public void SyncTimesOutWithoutHeartbeat()
    {
        // 200 ms keeps the test short; the 300 ms sleep below is sure to exceed it.
        SreSyncPacket.TimeOut = 200;
        try
        {
            // Restarts the clock, so any time left over from earlier tests does not count.
            SreSyncPacket.ResetTimeOut();
            Assert.False(SreSyncPacket.DoTimeOut);
            Thread.Sleep(300);
            Assert.True(SreSyncPacket.DoTimeOut);

            // 問い合わせではリセットされず、ハートビートでリセットされる
            Reply(0x0002);
            Assert.True(SreSyncPacket.DoTimeOut);
            Reply(0x0001);
            Assert.False(SreSyncPacket.DoTimeOut);
        }
        finally
        {
            SreSyncPacket.TimeOut = 3000;
        }
    }

    [Fact]
    public void SoundHandleInfoIsReadToTheEndOfThePayload()
    {
        var payload = new MemoryStream();
        Put(payload, 3);
        Put(payload, (uint)PreviewPlayerState.Playing);
        PutName(payload, "SE_A");
        Put(payload, (uint)PreviewPlayerState.Disabled);
        PutName(payload, string.Empty);
        Put(payload, (uint)PreviewPlayerState.Stopped);
        PutName(payload, "WSD_Loop2");
        // Taken before the trailing word is written, so the header size covers only the three
        // entries: 4 + 12 + 8 + 20 = 44 bytes.
        uint size = (uint)payload.Length;
        Put(payload, 0xCAFEu); // 次のパケット

        var reader = new ProtocolSoundReader(new MemoryStream(payload.ToArray()));
        // Read is given the payload size through the header and must stop there.
        new UpdateSoundHandleInfoPacketCafe().Read(reader, new CommPacketHeader(0x80, size));

        var infos = UpdateSoundHandleInfoPacketCafe.SoundHandleInfos;
        Assert.Equal(new[] { "SE_A", "", "WSD_Loop2" }, infos.Select(i => i.Label).ToArray());
        Assert.Equal(new[] { PreviewPlayerState.Playing, PreviewPlayerState.Disabled, PreviewPlayerState.Stopped }, infos.Select(i => i.State).ToArray());
        // The trailing word is still unread only if Read consumed exactly 44 bytes.
        Assert.Equal(0xCAFEu, reader.ReadUInt32());
    }

    /// <summary>
    /// 同期パケットを受信したとして読み、応答のバイト列を返します。
    /// </summary>
    private static byte[] Reply(uint type)
    {
        new MCSSyncConnection();
        var header = new CommPacketHeader(type, 0);
        SyncPacket packet = SyncPacket.Create(header);
        // An empty stream works because heartbeat and query packets with size 0 have no body to
        // read.
        packet.Read(new ProtocolSoundReader(new MemoryStream()), header);
        var output = new MemoryStream();
        packet.Write(new ProtocolSoundWriter(output));
        return output.ToArray();
    }

    private static uint U32(byte[] data, int offset)
    {
        // Big-endian: bytes 00 00 00 02 decode to 2.
        return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
    }

    private static void Put(Stream stream, uint value)
    {
        // Writes the most significant byte first, matching U32.
        stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
    }

    private static void PutName(Stream stream, string name)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(name);
        Put(stream, (uint)bytes.Length);
        stream.Write(bytes, 0, bytes.Length);
        // Pads the name to a multiple of 4: 9 bytes get 3 zeros, while 4 bytes give (4 - 0) % 4 =
        // 0.
        stream.Write(new byte[3], 0, (4 - bytes.Length % 4) % 4);
    }

    private static string ExampleProject()
    {
        string directory = AppDomain.CurrentDomain.BaseDirectory;
        // Walks up from the output directory until it finds the example project.
        while (!File.Exists(Path.Combine(directory, "examples", "Project", "Example.fspj")))
        {
            // The trailing separator is trimmed first; otherwise GetDirectoryName would return the
            // same directory.
            directory = Path.GetDirectoryName(directory.TrimEnd(Path.DirectorySeparatorChar));
        }
        return Path.Combine(directory, "examples", "Project", "Example.fspj");
    }
}
