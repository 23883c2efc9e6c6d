/*
 * Exercises preview on a Cafe target over MCS. One test drives a CafeTargetProcess on a free port.
 * It points the port-mapping channel at the process, connects the viewer link, then waits for the
 * target's log lines and for player states that come back from it, so each step depends on the one
 * before. The other tests check packet framing, merging, viewer-packet parsing, ping checking and
 * channel timeouts without a target. The tests set shared static state themselves: the
 * port-mapping port, ToolPacket.Connection, CommManager.Instance and static flags on viewer
 * packets. The Global collection keeps them from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BraraTia.Cafe.Preview.MCS;
using BraraTia.Cafe.Preview.MCS.Ping;
using BraraTia.Cafe.Preview.MCS.Tool;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;
using BraraTia.SoundMaker.Framework.Preview.Communications.Viewer;
using BraraTia.SoundMaker.Preview;
using BraraTia.SoundMaker.Preview.MCS.Tool.Sound;
using Cyletec.Alto.Foundation.Communications;
using LORVELIN.ProtocolSound;
using MELRATRO.ProtocolSound;
using Xunit;
using ViewerPackets = BraraTia.SoundMaker.Preview.MCS.Viewer;

/// <summary>
/// Cafe ターゲットでのプレビュー(HostIO / MCS、CafeTarget stand-in)のテスト
/// </summary>
[Collection("Global")]
public class TargetTests
{
    [Fact]
    public void PreviewOnTheCafeTargetFollowsTheTarget()
    {
        // The target listens on a free port and the port-mapping channel is pointed at it, so
        // Connect below reaches this process.
        int port = CafeTargetProcess.FreePort();
        using (var target = new CafeTargetProcess(port))
        {
            HostIOCafePortMappingChannel.PortMappingPort = port;
            PreviewManagerCafe.Instance.InvokeControl = null;
            var manager = new PreviewPlayerManagerCafe();
            manager.Initialize();
            try
            {
                // Player index 1, which is why every target log line expected below says player=1.
                PreviewPlayerCafe player = manager.PreviewPlayers[1];
                Assert.True(MCSViewerLink.Connect(), CommManager.Instance.LastError);
                Assert.Equal(PreviewPlayerType.ViewerPlayer, manager.PreviewPlayerType);
                target.WaitFor("Version");
                // These log lines confirm that the connection reached the target before the player
                // is used.
                target.WaitFor("SetSoundLabel player=1 label=\"\" -> Disabled");

                // ラベル、再生・一時停止・停止: 状態はターゲットから戻ってくる
                player.Item = new WaveSound { Name = "WSD_Target" };
                // Setting Item sends the label. Each state below must come back from the target
                // before the next call, since every change is awaited the same way.
                target.WaitFor("SetSoundLabel player=1 label=\"WSD_Target\" -> Stopped");
                CafeTargetProcess.WaitUntil(() => player.State == PreviewPlayerState.Stopped);
                player.Play();
                CafeTargetProcess.WaitUntil(() => player.State == PreviewPlayerState.Playing);
                player.Pause();
                CafeTargetProcess.WaitUntil(() => player.State == PreviewPlayerState.Paused);
                player.Play();
                CafeTargetProcess.WaitUntil(() => player.State == PreviewPlayerState.Playing);
                player.Stop();
                CafeTargetProcess.WaitUntil(() => player.State == PreviewPlayerState.Stopped);
                // After Stop, the player's state and the target's log must agree.
                target.WaitFor("Stop player=1 -> Stopped");

                // プレビュープレイヤのパラメータ(監視が変更を送り、応答を受ける)
                player.Paramters.Volume = 0.5f;
                player.Paramters.EffectAuxBSend = 0.25f;
                // Disabling track 2 sets the third digit of the 16-digit mute mask, as in
                // tracksMute=0010000000000000.
                player.Paramters.TracksParameter[2].Enabled = false;
                target.WaitFor("previewPlayerIndex=1 volume=0.5");
                target.WaitFor("effectAuxBSend=0.25");
                target.WaitFor("tracksMute=0010000000000000");
                // The target acknowledges the parameter packet, and the static Received flag shows
                // the reply was read on the PC side.
                target.WaitFor("SetPreviewPlayerParameter ack player=1");
                CafeTargetProcess.WaitUntil(() => ViewerPackets.SetPreviewPlayerParameterPacket.Received);
                // A change made after the acknowledgment must still reach the target.
                player.Paramters.BiquadType = (BiquadType)1;
                target.WaitFor("biquadType=1");

                // 変数: 設定はターゲットへ、同期対象の値はターゲットから
                SeqVariableCafe variable = player.LocalVariables.Edit.Variables[3];
                variable.Value = 7;
                variable.Checked = true;
                player.SetLocalVariables();
                target.WaitFor("Local player=1 track=0 values=- - - 7 -");
                // Assigning Current as the sync target makes values flow back from the target into
                // Current.
                manager.Settings.SyncTargetVariables = player.LocalVariables.Current;
                CafeTargetProcess.WaitUntil(() => player.LocalVariables.Current.Variables[3].Value == 7);

                // Main and DRC output modes are sent in one packet and logged together by the
                // target.
                SetOutputModePacket.Send(ToolSoundOutputMode.Surround, ToolSoundOutputMode.Monaural);
                target.WaitFor("SetOutputMode main=Surround drc=Monaural");

                // ターゲットが止まるとプレイヤは PC に戻る
                target.Kill();
                // Killing the process breaks the link, and the manager gets up to 10 seconds to
                // fall back to the PC player.
                CafeTargetProcess.WaitUntil(() => manager.PreviewPlayerType == PreviewPlayerType.PCPlayer, 10000);
                Assert.False(CommManager.Instance.IsConnected);
                Assert.NotNull(CommManager.Instance.LastError);
            }
            finally
            {
                // Disconnect and Uninitialize run even when an assertion fails, so no live link is
                // left behind.
                MCSViewerLink.Disconnect();
                manager.Uninitialize();
            }
        }
    }

    [Fact]
    public void ConnectWithoutTargetFailsQuicklyAndPlayersStayOnThePC()
    {
        // A free port with nothing listening, so the connection attempt must fail.
        HostIOCafePortMappingChannel.PortMappingPort = CafeTargetProcess.FreePort();
        PreviewManagerCafe.Instance.InvokeControl = null;
        var manager = new PreviewPlayerManagerCafe();
        manager.Initialize();
        try
        {
            var watch = Stopwatch.StartNew();
            Assert.False(MCSViewerLink.Connect());
            // The failed attempt must give up within three seconds.
            Assert.True(watch.ElapsedMilliseconds < 3000);
            Assert.NotNull(CommManager.Instance.LastError);
            Assert.False(CommManager.Instance.IsConnected);
            // Players stay on the PC when no target can be reached.
            Assert.Equal(PreviewPlayerType.PCPlayer, manager.PreviewPlayerType);
        }
        finally
        {
            manager.Uninitialize();
        }
    }

    [Fact]
    public void PacketsAreFramedWithABigEndianHeaderAndTheirSize()
    {
        // Player index 2 matches the label and play packets below.
        var player = new PreviewPlayerCafe(new PreviewPlayerManagerCafe(), 2);
        var packets = new ToolPacket[]
        {
            new SetOutputModePacket(ToolSoundOutputMode.Stereo, ToolSoundOutputMode.Stereo),
            new SetPreviewPlayerParameterPacket(player),
            new SetSoundLabelPacket(2, "SE_Ä"),
            new PlaySoundPacket(2),
            new GetSoundInformationPacket(new PreviewPlayerInformationCollectionCafe()),
        };
        foreach (ToolPacket packet in packets)
        {
            byte[] bytes = Write(w => packet.Write(w));
            // Each packet is an 8-byte header plus Size bytes of payload.
            Assert.Equal(8 + packet.Size, bytes.Length);
            // The first four bytes hold the type big-endian with its top 16 bits zero. The size is
            // read from the last two header bytes alone, so this check only holds for sizes below
            // 65536.
            Assert.Equal(new byte[] { 0, 0, (byte)(packet.PacketType >> 8), (byte)packet.PacketType }, bytes.Take(4));
            Assert.Equal(packet.Size, (bytes[6] << 8) | bytes[7]);
        }
        Assert.Equal(240, new SetPreviewPlayerParameterPacket(player).Size);
        Assert.Equal(8, new SetOutputModePacket(0, 0).Size);

        // 構造体の大きさと変数コンテナが名乗る大きさ
        var container = new SeqVariableContainerCafe(new SeqVariableContainerIDCafe(SeqVariableType.Global, 0, 0));
        // GetWritableSize must match the bytes Write actually emits, for both values of its flag.
        Assert.Equal(container.GetWritableSize(false), Write(w => container.Write(w, false)).Length);
        Assert.Equal(container.GetWritableSize(true), Write(w => container.Write(w, true)).Length);
        Assert.Equal(12, Write(w => new ToolSoundItemContainer().Write(w)).Length);

        // ヘッダーの読み書き(エラーフラグは最上位ビット)
        byte[] header = { 0x80, 0, 0x03, 0x52, 0, 0, 0, 4 };
        // 0x80 in the first byte sets Error, the type 0x352 comes from bytes 2 and 3, and the size
        // 4 comes from the last four bytes.
        var read = new CommPacketHeader(new ProtocolSoundReader(new MemoryStream(header)));
        Assert.True(read.Error);
        Assert.Equal(0x352u, read.PacketType);
        Assert.Equal(4u, read.Size);
        // Writing type 0x4000 with size 0 puts the type in bytes 2 and 3 and zeros everywhere
        // else.
        Assert.Equal(new byte[] { 0, 0, 0x40, 0, 0, 0, 0, 0 }, Write(w => new CommPacketHeader(0x4000, 0).Write(w)));
    }

    [Fact]
    public void ToolPacketsAreMergedOnlyWhenThePacketSaysSo()
    {
        var connection = new MCSToolConnection();
        var manager = new PreviewPlayerManagerCafe();
        var player0 = new PreviewPlayerCafe(manager, 0);
        var player1 = new PreviewPlayerCafe(manager, 1);
        var informations = new PreviewPlayerInformationCollectionCafe();
        // Connection is static; it is cleared in finally so later sends do not reach this
        // connection.
        ToolPacket.Connection = connection;
        try
        {
            ToolPacket.SendPacket(new GetSoundInformationPacket(informations));
            ToolPacket.SendPacket(new GetSoundInformationPacket(informations));
            // Two identical sound-information requests merge, leaving one packet queued.
            Assert.Equal(1, connection.GetPacketCount());
            ToolPacket.SendPacket(new SetPreviewPlayerParameterPacket(player0));
            ToolPacket.SendPacket(new SetPreviewPlayerParameterPacket(player0));
            // A second parameter packet for the same player merges as well, so the count only
            // rises to 2.
            Assert.Equal(2, connection.GetPacketCount());
            ToolPacket.SendPacket(new SetPreviewPlayerParameterPacket(player1));
            ToolPacket.SendPacket(new SetOutputModePacket(0, 0));
            ToolPacket.SendPacket(new SetOutputModePacket(0, 0));
            // Player 1's parameters form their own packet and the two output-mode packets do not
            // merge, so 2 + 1 + 2 = 5.
            Assert.Equal(5, connection.GetPacketCount());
        }
        finally
        {
            ToolPacket.Connection = null;
        }
    }

    [Fact]
    public void ViewerPacketOfUnknownTypeOrWithoutATargetSkipsItsPayload()
    {
        // 種類の分からないパケット、受け取り先のないサウンド情報(項目 2 個)、パラメータの応答
        byte[] stream =
        {
            0, 0, 0x77, 0x77, 0, 0, 0, 3, 1, 2, 3,
            0, 0, 0x03, 0x43, 0, 0, 0, 20, 0, 0, 0, 12, 0, 0, 0, 2, 0, 0, 0, 4, 0, 0, 0, 1, 0, 0, 0, 3,
            0, 0, 0x03, 0x52, 0, 0, 0, 4, 0, 0, 0, 0,
        };
        // The stream holds three packets back to back: type 0x7777 with 3 payload bytes, type
        // 0x343 with 20 bytes (five big-endian ints), and type 0x352 with 4 zero bytes.
        var reader = new ProtocolSoundReader(new MemoryStream(stream));
        // With no Target, the sound-information packet must still consume its payload.
        ViewerPackets.GetSoundInformationPacket.Target = null;
        // Create must return a packet even for the unknown type. Each Read must consume exactly
        // the size in its header, or the third header would be read from the wrong offset.
        for (int i = 0; i < 2; i++)
        {
            var skipped = new CommPacketHeader(reader);
            ViewerPacket packet = ViewerPacket.Create(skipped);
            Assert.NotNull(packet);
            packet.Read(reader, skipped);
        }

        // Resetting the static flag means the assertion below can only pass if this Read sets it.
        ViewerPackets.SetPreviewPlayerParameterPacket.Received = false;
        var header = new CommPacketHeader(reader);
        ViewerPacket ack = ViewerPacket.Create(header);
        Assert.IsType<ViewerPackets.SetPreviewPlayerParameterPacket>(ack);
        ack.Read(reader, header);
        Assert.True(ViewerPackets.SetPreviewPlayerParameterPacket.Received);
    }

    [Fact]
    public void PingReplyWithAnotherCounterEndsTheLink()
    {
        // Port 0 lets the system pick a free port, read back later from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The peer echoes the 8 bytes it reads with byte 3 incremented, so the reply no longer
        // matches the request. It then keeps the socket open for half a second, so the disconnect
        // comes from the ping check and not from a closed socket.
        var echo = new Thread(() =>
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                var header = new byte[8];
                stream.Read(header, 0, 8);
                header[3]++;
                stream.Write(header, 0, 8);
                Thread.Sleep(500);
            }
        }) { IsBackground = true };
        echo.Start();

        // The loopback end point connects straight to the listener; the Port string reaches
        // OpenChannel, which ignores it.
        var ping = new MCSPingConnection { ComEndPoint = new LoopbackEndPoint(((IPEndPoint)listener.LocalEndpoint).Port), Port = "MCS_54099" };
        // Cleared so the message asserted below must come from this run.
        CommManager.Instance.LastError = null;
        Assert.True(ping.Connect(null, "127.0.0.1"));
        // Registering the connection with CommManager lets its state be polled until the bad reply
        // disconnects it.
        CommManager.Instance.Add("PingTest", null, ping);
        CafeTargetProcess.WaitUntil(() => CommManager.Instance.GetState("PingTest") == ConnectionState.Disconnected);
        Assert.Contains("Invalid ping", CommManager.Instance.LastError);
        listener.Stop();
    }

    [Fact]
    public void ChannelReceiveGivesUpAfterItsOneSecondTimeout()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        // The listener accepts at socket level but never sends, so the first read can only end
        // through the channel's receive timeout.
        listener.Start();
        var channel = (HostIOCafeChannel)HostIOCafeChannel.Open(((IPEndPoint)listener.LocalEndpoint).Port, "MCS_Test");
        try
        {
            // The read runs on a task and must throw IOException. Waiting at most 5 s keeps a read
            // that never times out from hanging the test.
            var read = System.Threading.Tasks.Task.Run(() => Assert.Throws<IOException>(() => channel.TcpClient.GetStream().ReadByte()));
            Assert.True(read.Wait(5000));
        }
        finally
        {
            channel.Dispose();
            listener.Stop();
        }
    }

    /// <summary>
    /// Runs a write action against a fresh memory stream and returns every byte written.
    /// </summary>
    private static byte[] Write(Action<ProtocolSoundWriter> write)
    {
        var stream = new MemoryStream();
        write(new ProtocolSoundWriter(stream));
        return stream.ToArray();
    }



    /// <summary>
    /// 127.0.0.1 のポートへ直接チャンネルを開くエンドポイント(ping の試験用)
    /// </summary>
    private class LoopbackEndPoint : IComEndPoint, IComChannel
    {
        private readonly int _port;
        /// <summary>
        /// Set by OpenChannel, so GetStream and Close only work after it has been called.
        /// </summary>
        private TcpClient _client;

        public LoopbackEndPoint(int port)
        {
            _port = port;
        }

        /// <summary>
        /// Always reports connected, since there is no separate connect step.
        /// </summary>
        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Timeouts are accepted and ignored.
        /// </summary>
        public int SendTimeout
        {
            set { }
        }

        public int ReceiveTimeout
        {
            set { }
        }

        /// <summary>
        /// Nothing to do here: the TCP connection is made in OpenChannel.
        /// </summary>
        public void Connect(SynchronizationContext syncContext)
        {
        }

        /// <summary>
        /// Ignores port and returns itself, so the end point and its channel are the same object.
        /// </summary>
        public IComChannel OpenChannel(object port)
        {
            _client = new TcpClient("127.0.0.1", _port);
            return this;
        }

        public Stream GetStream()
        {
            return _client.GetStream();
        }

        public void Close()
        {
            _client.Close();
        }

        /// <summary>
        /// The client is closed only through Close.
        /// </summary>
        public void Disconnect()
        {
        }
    }
}
