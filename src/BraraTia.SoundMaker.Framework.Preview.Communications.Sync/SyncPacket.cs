/*
 * Gives the sync channel one shared, ordered list of factories. Create asks each factory in list
 * order and returns the first packet produced, and every sync packet reports Reply as true.
 */
using System.Collections.Generic;

namespace BraraTia.SoundMaker.Framework.Preview.Communications.Sync
{
    /// <summary>
    /// 同期チャンネルのパケットの基底。受信したヘッダから登録済みのファクトリでパケットを作成します。
    /// 同期チャンネルのパケットはすべてターゲットからの問い合わせで、エディタが応答を返します。
    /// </summary>
    public abstract class SyncPacket : CommPacket
    {
        /// <summary>
        /// The list starts empty and nothing here adds to it, so Create returns null for every
        /// header until factories are registered.
        /// </summary>
        private static readonly List<SyncPacketFactory> _factories = new List<SyncPacketFactory>();

        /// <summary>
        /// 登録済みのファクトリ
        /// </summary>
        public static List<SyncPacketFactory> Factories
        {
            get { return _factories; }
        }

        /// <summary>
        /// ヘッダのパケットタイプに合うパケットを、ファクトリに順に問い合わせて作成します。
        /// </summary>
        /// <returns>どのファクトリも作成しない(不明なタイプ)場合は null</returns>
        public static SyncPacket Create(CommPacketHeader header)
        {
            // When two factories accept the same type, the one earlier in the list wins.
            foreach (SyncPacketFactory factory in _factories)
            {
                SyncPacket packet = factory.Create(header);
                if (packet != null)
                {
                    return packet;
                }
            }
            return null;
        }

        /// <summary>
        /// 応答を返すか(同期パケットは常に返す)
        /// </summary>
        public override bool Reply
        {
            get { return true; }
        }
    }
}
