/*
 * Handles heartbeat headers itself and is the override point for other sync types, such as the
 * changed-items query.
 */
namespace BraraTia.SoundMaker.Framework.Preview.Communications.Sync
{
    /// <summary>
    /// 同期(ハートビート)パケットを作成するファクトリ。派生クラスは別のパケットを作成します。
    /// </summary>
    public class SyncPacketFactory
    {
        public SyncPacketFactory() { }

        /// <summary>
        /// ヘッダが自分の扱うパケットタイプならパケットを作成します。
        /// </summary>
        /// <returns>扱わないタイプの場合は null</returns>
        public virtual SyncPacket Create(CommPacketHeader header)
        {
            // Masking with 0x7fff makes both 0x0001 and 0x8001 match.
            if ((header.PacketType & 0x7fff) != SyncHeartbeatPacket.Type)
            {
                return null;
            }
            return new SyncHeartbeatPacket();
        }
    }
}
