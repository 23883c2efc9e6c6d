namespace BraraTia.SoundMaker.Framework.Preview.Communications.Func
{
    /// <summary>
    /// 関数チャンネルでターゲットから受信するパケットの基底
    /// </summary>
    public abstract class FuncPacket : CommPacket
    {
        /// <summary>
        /// ヘッダに合うパケットを作成します。
        /// Cafe 版のエディタが受け付ける関数パケットはまだないため、常に null(受信しない)を返します。
        /// </summary>
        public static FuncPacket Create(CommPacketHeader header)
        {
            return null;
        }
    }
}
