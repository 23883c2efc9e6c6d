/*
 * Keeps a ping channel alive. Each MainLoop call sends a header-only packet with the running
 * counter in its type field, waits 500 ms, then reads the reply header and requires it to echo the
 * same counter with size 0. Connect resets the counter and, once the base connection succeeds,
 * sets the send and receive timeouts to 6000 ms.
 */
using System;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace BraraTia.Cafe.Preview.MCS.Ping
{
    /// <summary>
    /// ping コネクションを管理するクラス
    /// </summary>
    public class MCSPingConnection : MCSConnection
    {
        #region privete const
        /// <summary>
        /// おう答時間
        /// </summary>
        private const int interval = 500;
        /// <summary>
        /// タイオウト
        /// </summary>
        private const int timeout = 6000;
        #endregion

        #region field
        /// <summary>
        /// パケットのカウンタ
        /// </summary>
        private UInt16 _counter;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public MCSPingConnection()
        {
            ;
        }

        /// <summary>
        /// 接続
        /// </summary>
        /// <param name="ipEndPoint"></param>
        /// <param name="hostName">host名</param>
        /// <returns>成功したらtrue</returns>
        public override bool Connect(System.Net.IPEndPoint ipEndPoint, string hostName)
        {
            // Each new connection starts counting from 0, so the first echo expected is 0.
            _counter = 0;

            // 通信を開始
            bool b = base.Connect(ipEndPoint, hostName);
            if (b)
            {
                // The timeouts are set only after a successful base connect.
                this.ReceiveTimeout = timeout;
                this.SendTimeout = timeout;
            }
            return b;

        }

        /// <summary>
        /// main loop 
        /// </summary>
        public override void MainLoop()
        {
            // pingをもらったらpingを発行する
            CommPacketHeader packetHeader = new CommPacketHeader(_counter, 0);
            // The counter goes in the packet type slot and the size is 0, so the packet is a bare
            // header with no body.
            packetHeader.Write(this.Writer);

            System.Threading.Thread.Sleep(interval);

            // The reply must also be a bare header: the same counter and size 0, or an exception
            // ends the loop.
            CommPacketHeader inPacketHeader = new CommPacketHeader(Reader);
            if (inPacketHeader.PacketType != _counter ||
                inPacketHeader.Size != 0)
            {
                throw new Exception("Invalid ping replay {0}\r\n" + _counter + " : " + inPacketHeader.ToString());
            }

            _counter++;
            // The counter stays in 0..16383. For example, after 16383 is echoed, it increments to
            // 16384 and is reset to 0.
            if (_counter == 16384)
            {
                _counter = 0;
            }
        }

        /// <summary>
        /// channel
        /// </summary>
        public override uint Channel
        {
            // This connection always uses the fixed channel 54099.
            get { return 54099; }
        }
    }
}
