// Cafe 開発機の HostIO サーバとサウンドビューワの代替 (stand-in) の入口。
using System;
using System.Threading;

namespace CafeTarget
{
    /// <summary>
    /// CafeTarget [PORT] [-v] : 127.0.0.1:PORT(既定 6900)でポートマッピングを、空いているポートで
    /// ツール(MCS_54084)・ビューワ(MCS_54085)・ping(MCS_54099)チャンネルを待ち受けます。
    /// 標準入力の "quit" で終わります(標準入力が終端なら止められるまで動き続けます)。
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// ポートマッピングのポート番号の既定値(ツール側 HostIOCafePortMappingChannel.DefaultPort と同じ)
        /// </summary>
        public const int DefaultPort = 6900;

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            foreach (string arg in args)
            {
                if (arg == "-v")
                {
                    ToolChannel.Verbose = true;
                }
                else if (!int.TryParse(arg, out port))
                {
                    Console.WriteLine("usage: CafeTarget [PORT] [-v]");
                    return 1;
                }
            }

            var target = new Target();
            var server = new HostIOServer(port);
            var viewer = new ViewerChannel();
            var tool = new ToolChannel(target, viewer);
            server.AddChannel("MCS_54084", tool.Serve);
            server.AddChannel("MCS_54085", viewer.Serve);
            server.AddChannel("MCS_54099", PingChannel.Serve);
            AddEditChannels(server, target);
            server.Start();
            Console.WriteLine("CafeTarget: port mapping on 127.0.0.1:{0}", server.Port);

            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
            }
            if (line == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            server.Stop();
            Console.WriteLine("CafeTarget: stopped");
            return 0;
        }

        /// <summary>
        /// realtime-edit の sync / ctrl / func チャンネルを追加します(Program.Edit.cs)。
        /// </summary>
        static partial void AddEditChannels(HostIOServer server, Target target);
    }
}
