/*
 * Serves the playback channel of the MCS link. Each MainLoop pass, run repeatedly by the
 * communication thread, polls for data and parses one incoming packet by its header. When that
 * packet asks for a reply, the reply is written back at once on the same stream. Unlike the
 * control channel it keeps no send queue, so all writes here answer a received packet.
 */
using System.Windows.Forms;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Func;

using System;
using System.Threading;
using System.Net.Sockets;

namespace BraraTia.Cafe.Preview.MCS.Func
{
    /// <summary>
    /// MCSの再生用チャンネルの通信接続
    /// </summary>
    public class MCSFuncConnection : MCSConnection
    {
        public MCSFuncConnection()
        {
        }

        /// <summary>
        /// チャンネル番号
        /// </summary>
        public override uint Channel
        {
            // 54084 + 3 gives 54087.
            get { return _baseChannel + 3; }
        }

        //--- 受信
        /// <summary>
        /// MCS通信を読み取り通信用のスレッドのメインループ
        /// </summary>
        /// <remarks>
        /// A task for processing of MCS communication
        /// </remarks>
        public override void MainLoop()
        {
            if ( !( (NetworkStream)Reader.BaseStream ).DataAvailable )
            {
                // With nothing to read the pass sleeps 100 ms and returns, so the calling loop
                // rechecks its exit flag at least that often while idle.
                Thread.Sleep( Interval );
                return;
            }

			CommPacketHeader header = new FuncPacketHeader( Reader );
            var readPacket = FuncPacket.Create( header );

            if ( readPacket != null )
            {
                readPacket.Read( Reader, header );
                ShowMessage( "  Func ← " + readPacket );

                if ( readPacket.Reply )
                {
                    // Flushing right after the write sends the reply before the next read begins.
                    var replyHeader = readPacket.Write( Writer );
                    Writer.Flush();
                    ShowMessage( "       → " + replyHeader );
                }
            }
        }

        /// <summary>
        /// 待機時間[ms]
        /// </summary>
        private const int Interval = 100;
    }
}
