/*
 * Serves requests from the viewer on channel 54085. Each MainLoop call either sleeps 100 ms and
 * returns when no data is waiting, or reads one header, builds the matching ViewerPacket and lets
 * it read its body. A response is written and flushed only when the packet's Reply is true.
 */
using System.Net.Sockets;

using BraraTia.SoundMaker.Framework.Preview.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications.Viewer;

namespace BraraTia.Cafe.Preview.MCS.Viewer
{
    /// <summary>
    /// Viewer と接続を管理するクラス
    /// </summary>
    public class MCSViewerConnection : MCSConnection
    {
        #region Private Fields
        private const int interval = 100;
        #endregion

        public MCSViewerConnection() : base()
        {
        }


        /// <summary>
        /// channel
        /// </summary>
        public override uint Channel
        {
            get { return 54085; }
        }

        /// <summary>
        /// main loop (Viewerからの要求を待つ)
        /// </summary>
        public override void MainLoop()
        {
            // The reader's base stream must be a NetworkStream for this cast and the DataAvailable
            // check.
            if (!((NetworkStream)this.Reader.BaseStream).DataAvailable)
            {
                // The short sleep keeps the idle poll from spinning.
                System.Threading.Thread.Sleep(interval);
                return;
            }

            // 要求を受け入れて処理する。
            CommPacketHeader packetHeader = new CommPacketHeader(Reader);           
            ViewerPacket packet = ViewerPacket.Create(packetHeader);

            // The packet built from the header reads its own body from the same reader.
            packet.Read(this.Reader, packetHeader);

            // 返答する必要がある場合
            if (packet.Reply)
            {
                packet.Write(this.Writer);
                this.Writer.Flush();
            }
        }
    }
}
