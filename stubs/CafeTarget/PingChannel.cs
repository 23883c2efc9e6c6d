// Cafe 開発機のサウンドビューワの代替: ping チャンネル。
using System.IO;

namespace CafeTarget
{
    /// <summary>
    /// ping チャンネルです。届いたヘッダー(種類 = カウンタ、サイズ 0)をそのまま返します。
    /// 表示は最初の 1 つだけです(ToolChannel.Verbose なら毎回)。
    /// </summary>
    public static class PingChannel
    {
        public static void Serve(Stream stream)
        {
            bool first = true;
            while (true)
            {
                byte[] header = Wire.ReadBytes(stream, 8);
                if (first || ToolChannel.Verbose)
                {
                    System.Console.WriteLine("ping: counter={0} size={1} (echoed)", Wire.U32(header, 0), Wire.U32(header, 4));
                    first = false;
                }
                stream.Write(header, 0, header.Length);
            }
        }
    }
}
