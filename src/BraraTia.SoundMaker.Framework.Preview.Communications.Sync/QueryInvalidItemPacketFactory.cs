/*
 * Plugs the changed-items query into the sync factory list, creating a packet only for type
 * 0x0002.
 */
namespace BraraTia.SoundMaker.Framework.Preview.Communications.Sync
{
    /// <summary>
    /// 無効になった(エディタで変更された)アイテムの問い合わせパケットを作成するファクトリ
    /// </summary>
    public class QueryInvalidItemPacketFactory : SyncPacketFactory
    {
        public QueryInvalidItemPacketFactory() { }

        /// <summary>
        /// ヘッダが問い合わせパケットのタイプならパケットを作成します。
        /// </summary>
        /// <returns>扱わないタイプの場合は null</returns>
        public override SyncPacket Create(CommPacketHeader header)
        {
            // The mask clears bit 15 and above, so both 0x0002 and 0x8002 produce a query packet.
            if ((header.PacketType & 0x7fff) != QueryInvalidItemPacket.Type)
            {
                return null;
            }
            return new QueryInvalidItemPacket();
        }
    }
}
