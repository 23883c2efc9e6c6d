/*
 * Waits on the sync channel for packets from the viewer and sends back those marked for reply. The
 * static constructor registers two factories with SyncPacket so that SyncPacket.Create can turn an
 * incoming header into a packet. Connect resets the SreSyncPacket timeout once the base connect
 * succeeds. MainLoop then polls every 100 ms and throws TimeoutException when
 * SreSyncPacket.DoTimeOut reports true.
 */
using System;
using System.Net.Sockets;
using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Sync;

namespace BraraTia.Cafe.Preview.MCS.Sync
{
    public class MCSSyncConnection : MCSConnection
    {
        private const int Interval = 100;

        /// <summary>
        /// Runs once, before the first use of this type, so both factories are registered before
        /// any packet is read.
        /// </summary>
        static MCSSyncConnection()
        {
            SyncPacket.Factories.Add(new SyncPacketFactory());
            SyncPacket.Factories.Add(new QueryInvalidItemPacketFactory());
        }

        #region Constructor
        public MCSSyncConnection() : base()
        {
        }
        #endregion

        /// <summary>
        /// チャンネル
        /// </summary>
        public override uint Channel
        {
            // The sync connection always uses channel 54086.
            get { return 54086; }
        }

        /// <summary>
        /// 接続
        /// </summary>
        /// <param name="ipEndPoint"></param>
        /// <param name="hostName">host名</param>
		/// <returns>パケット読み込みが開始はtrue／失敗はfalseを戻り値として返す。</returns>
        public override bool Connect(System.Net.IPEndPoint ipEndPoint, string hostName)
        {
            // 通信を開始
            bool b = base.Connect(ipEndPoint, hostName);
            if (b)
            {
                // 送受信開始でタイムアウトリセット
                SreSyncPacket.ResetTimeOut();
            }
            return b;
        }

        #region Methods
        /// <summary>
        ///	mainloop（Viewerからの応答を待つ）
        /// </summary>
        public override void MainLoop()
        {
            // The reader's base stream must be a NetworkStream; any other stream type throws
            // InvalidCastException here.
            if (!((NetworkStream)this.Reader.BaseStream).DataAvailable)
            {
                System.Threading.Thread.Sleep(Interval);
                // The timeout is checked only on idle polls. While data keeps arriving, this
                // branch is skipped.
                if (SreSyncPacket.DoTimeOut)
                {
                    throw new TimeoutException("Sync connection time out");
                }
                return;
            }
            CommPacketHeader packetHeader = new SyncPacketHeader(this.Reader);
            SyncPacket packet = SyncPacket.Create(packetHeader);
            // When Create returns null, the call ends with no body read and nothing sent.
            if (packet != null)
            {
                packet.Read(this.Reader, packetHeader);

                if (packet.Reply)
                {
                    // The reply is flushed at once so the viewer receives it before the next poll.
                    packet.Write(this.Writer);
                    this.Writer.Flush();
                }
            }
        }
        #endregion
    }
}
