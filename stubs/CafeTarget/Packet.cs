// Cafe 開発機(HostIO / サウンドビューワ)の代替: 受け取ったパケット。
namespace CafeTarget
{
    /// <summary>
    /// 受け取ったパケット(ヘッダーの種類とペイロード)です。
    /// </summary>
    public class Packet
    {
        public Packet(uint type, byte[] payload)
        {
            Type = type;
            Payload = payload;
        }

        /// <summary>
        /// 種類(ヘッダーの最上位ビットのエラーフラグは除いたもの)
        /// </summary>
        public uint Type { get; private set; }

        /// <summary>
        /// ペイロード
        /// </summary>
        public byte[] Payload { get; private set; }

        public uint U32(int offset)
        {
            return Wire.U32(Payload, offset);
        }

        public int I32(int offset)
        {
            return Wire.I32(Payload, offset);
        }

        public float F32(int offset)
        {
            return Wire.F32(Payload, offset);
        }
    }
}
