/*
 * Runs the control channel of the MCS link. Other threads queue outgoing control packets through
 * SendPacket, and each MainLoop pass on the communication thread takes one packet from that
 * shared, locked queue and writes it. The same pass then polls for incoming data. Incoming
 * messages are parsed by header type; only one type is recognized, and the body of any other is
 * read and discarded so the stream stays aligned on the next header.
 */
using System.Collections;
using System.Net.Sockets;
using System.Threading;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Ctrl;

namespace BraraTia.Cafe.Preview.MCS.Ctrl
{
    /// <summary>
    /// MCSのコントロール用チャンネルの通信接続
    /// </summary>
    public class MCSCtrlConnection : MCSConnection
    {
        public MCSCtrlConnection()
        {
        }

        /// <summary>
        /// チャンネル番号
        /// </summary>
        public override uint Channel
        {
            // With the base of 54084 this channel is 54088, one above the playback channel.
            get { return _baseChannel + 4; }
        }
        /// <summary>
        /// パケットを送信する
        /// </summary>
        /// <param name="commPacket">送信する CtrlPacket クラス</param>
        public override void SendPacket( CommPacket commPacket )
        {
            var packet = ( commPacket as CtrlPacket );

            lock ( _packetQueue )
            {
                // 送信キューにたまりすぎた場合は送信しない(メモリーをあふれさせない)
                if ( 512 < _packetQueue.Count ) { return; }

                _packetQueue.Enqueue( packet );
                _lastPacket = packet;

                _queuingEvent.Set();
            }
        }

        /// <summary>
        /// 溜まっているパケットの個数を取得します。
        /// </summary>
        public int GetPacketCount()
        {
            lock ( _packetQueue )
            {
                return _packetQueue.Count;
            }
        }

        /// <summary>
        /// Removes and returns the oldest queued packet, or null when the queue is empty; MainLoop
        /// calls it once per pass, so at most one packet is sent per pass.
        /// </summary>
        public CtrlPacket GetPacket()
        {
            CtrlPacket packet = null;

            lock ( _packetQueue )
            {
                if ( 0 < _packetQueue.Count )
                {
                    packet = (CtrlPacket)_packetQueue.Dequeue();
                    _queuingEvent.Reset();
                }
            }

            return packet;
        }

        /// <summary>
        /// MCS通信を読み取り通信用のスレッドのメインループ
        /// </summary>
        /// <remarks>
        /// A task for processing of MCS communication
        /// </remarks>
        public override void MainLoop()
        {
            // 送信処理
            var packet = GetPacket();
            // Sending comes first, so a queued packet goes out even on passes where nothing has
            // arrived.
            if ( packet != null )
            {
                packet.Write( Writer );
                Writer.Flush();
            }

            // 受信処理
            if ( !( (NetworkStream)Reader.BaseStream ).DataAvailable )
            {
                // When nothing has arrived the pass ends after a 100 ms sleep, so a packet queued
                // during that sleep waits until the next pass.
                Thread.Sleep( Interval );
                return;
            }

            CommPacketHeader header = new CtrlPacketHeader( Reader );
            CtrlPacket readPacket = CreatePacket( header );
            if ( null != readPacket )
            {
                readPacket.Read( Reader, header );
            }
            else
            {
                // わからないコマンドは受け飛ばす
                Reader.ReadBytes( (int)header.Size );
                ShowMessage( "  Ctrl : skip unknown message." );
            }
        }

        /// <summary>
        /// MCSの制御用コマンドパケットのクラスを作成する
        /// </summary>
        private CtrlPacket CreatePacket( CommPacketHeader header )
        {
            // The high bit is masked off so a type with it set matches too; for example 0x8080 &
            // 0x7fff gives 0x80.
            uint packetType = header.PacketType & 0x7fff;
            if ( packetType == 0x80 )
            {
                return new UpdateSoundHandleInfoPacketCafe();
            }

            return null;
        }

        /// <summary>
        /// 待機時間[ms]
        /// </summary>
        private const int Interval = 100;

        /// <summary>
        /// 送信用キュー
        /// </summary>
        private Queue _packetQueue = new Queue();
        /// <summary>
        /// パケットキューが積まれたことを通知するイベントハンドラ
        /// </summary>
        private ManualResetEvent _queuingEvent = new ManualResetEvent( false );

        /// <summary>
        /// 最後に送った更新コマンド
        /// </summary>
        private CtrlPacket _lastPacket;
    }
}
