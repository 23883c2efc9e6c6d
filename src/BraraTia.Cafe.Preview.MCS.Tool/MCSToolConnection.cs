/*
 * Sends queued tool packets to the viewer one per MainLoop call. SendPacket adds packets under a
 * lock on _packetQueue and sets _queuingEvent to wake MainLoop. It drops a packet when the queue
 * holds more than 512 entries, or when the last enqueued packet's Compress absorbs it. MainLoop
 * takes one packet, writes and flushes it, and for packets that want a reply reads either the
 * response body or an error packet. Connect queues a version packet and then a reset packet.
 * Disconnect clears whatever is still queued.
 */
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System.Diagnostics;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Tool;
using BraraTia.SoundMaker.Framework.Preview.Communications.Error;


namespace BraraTia.Cafe.Preview.MCS.Tool
{
    public class MCSToolConnection : MCSConnection
    {
        #region Private Fields
        /// <summary>
        /// Holds ToolPacket objects. It is also the lock object that guards both the queue and
        /// _lastPacket.
        /// </summary>
        private Queue _packetQueue = new Queue();
        /// <summary>
        /// Most recently enqueued packet; Compress is called on it to decide whether a new packet
        /// can be merged into it.
        /// </summary>
        private ToolPacket _lastPacket = null;
        /// <summary>
        /// Set on every enqueue and reset on every dequeue. MainLoop waits on it only while the
        /// queue is empty.
        /// </summary>
        private ManualResetEvent _queuingEvent = new ManualResetEvent(false);
        #endregion

        #region Private Const
        /// <summary>
        /// Longest wait in milliseconds for a packet when the queue is empty.
        /// </summary>
        private const int intervalNothingPacket = 50;
        private const int intervalExistPacket = 50;
        #endregion

        #region Constructor
        public MCSToolConnection() : base()
        {
        }
        #endregion  

        #region Property
        public override uint Channel
        {
            // The channel comes from _baseChannel in the base class instead of a fixed number.
            get { return _baseChannel; }
        }
        #endregion

        #region Override Methods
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

            // The version packet is queued before the reset packet, and both are queued only after
            // a successful base connect.
            if (b)
            {
                // まずはバージョンの確認から
                VersionPacket.Send();
                // リセットパケットを送信
                ResetPacket.Send();
            }
			return b;
        }
        
        /// <summary>
        /// 接続の切断
        /// </summary>
        public override void Disconnect(int timeout)
        {
            // The flag is set before the base disconnect runs.
            this.DisconnectingFlag = true;

            // 現状を通知する
            base.Disconnect(timeout);

            // キューの中を空にします
            lock (_packetQueue)
            {
                // Packets queued but not yet sent are discarded under the same lock that
                // SendPacket uses.
                this._packetQueue.Clear();
            }
        }

        /// <summary>
        /// パケットの送信
        /// </summary>
        /// <param name="commPacket"></param>
        public override void SendPacket(CommPacket commPacket)
        {
            // The queue and Compress work on ToolPacket, so the argument is cast with 'as'.
            ToolPacket toolPacket = commPacket as ToolPacket;

            lock (this._packetQueue)
            {
                // キューサイズが設定値を超える場合破棄
                if (this._packetQueue.Count > 512)
                {
                    return;
                }
                // キューに入れたら圧縮を行なう。圧縮できる場合は破棄
                if (this._packetQueue.Count > 0 &&
                    this._lastPacket.Compress(toolPacket))
                {
                    return;
                }
                _packetQueue.Enqueue(toolPacket);
                this._lastPacket = toolPacket;
                this._queuingEvent.Set();
            }
        }

        /// <summary>
        /// パケットの個数を返します。
        /// </summary>
        /// <returns></returns>
        public int GetPacketCount()
        {
            int ret;
            lock (_packetQueue)
            {
                // This count is a snapshot taken under the lock and may change as soon as the lock
                // is released.
                ret = this._packetQueue.Count;
            }


            return ret;
        }


        /// <summary>
        /// キューの中からツールパケットを引いてきます。
        /// </summary>
        /// <returns></returns>
        public ToolPacket GetPacket()
        {
            ToolPacket outPacket = null;
            lock (this._packetQueue)
            {
                if (_packetQueue.Count > 0)
                {
                    outPacket = (ToolPacket)_packetQueue.Dequeue();
                    // The event is reset even if more packets remain. That causes no delay,
                    // because the next MainLoop call dequeues without waiting.
                    _queuingEvent.Reset();
                }
            }
            return outPacket;
        }

        /// <summary>
        /// 通信のメインループ
        /// </summary>
        public override void MainLoop()
        {
            ToolPacket packet = GetPacket();

            // パケットが無い。
            if (packet == null)
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // The wait ends early when SendPacket sets the event, so a new packet is picked up
                // without waiting the full 50 ms.
                _queuingEvent.WaitOne(intervalNothingPacket, false);
                sw.Stop();
                return;
            }

            packet.Write(this.Writer);
            this.Writer.Flush();

            // Only packets that want a reply make the loop block on reading a response header.
            if (packet.Reply)
            {
                // レスポンスが帰ってくるので受信に移行
                CommPacketHeader packetHeader = new CommPacketHeader(Reader);
                // コマンドが帰ってきた場合
                if (!packetHeader.Error)
                {
                    packet.Read(this.Reader, packetHeader);
                }
                else
                {
                    // エラーパケットが帰ってきた場合
                    ErrorPacket packetError = ErrorPacket.Create(packetHeader, packet);
                    if (packetError != null)
                    {
                        packetError.Read(this.Reader, packetHeader);
                    }
                    else
                    {
                        ShowMessage("Recieve unkown packet {0}\r\n" + packetHeader.ToString());
                        // An unknown error body is skipped by its Size so the next header is read
                        // at the right position in the stream.
                        this.Reader.ReadBytes((int)packetHeader.Size);
                    }
                }
            }
        }

        #endregion

    }
}
