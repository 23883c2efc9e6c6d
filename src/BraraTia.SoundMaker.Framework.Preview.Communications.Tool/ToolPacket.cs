/*
 * Routes tool-to-viewer packets through one static connection shared by every subclass. The Send
 * helpers call SendPacket, which drops the packet while Connection is null.
 */
namespace BraraTia.SoundMaker.Framework.Preview.Communications.Tool
{
    /// <summary>
    /// ツールからビューワへ送るパケットの基底です。ツール接続のキューに積んで送ります。
    /// </summary>
    public abstract class ToolPacket : CommPacket
    {
        /// <summary>
        /// 送り先のツール接続です。接続を始める側が設定します。
        /// </summary>
        public static CommConnection Connection { get; set; }

        /// <summary>
        /// 直前に積んだこのパケットに次のパケットをまとめられるとき true を返します(true なら次のパケットは捨てられます)。
        /// </summary>
        public virtual bool Compress(ToolPacket nextPacket)
        {
            return false;
        }

        /// <summary>
        /// パケットをツール接続のキューに積みます。ツール接続が無ければ捨てます。
        /// </summary>
        public static void SendPacket(ToolPacket packet)
        {
            // Reading the property once into a local makes the null check and the call use the
            // same connection, even if Connection changes on another thread.
            CommConnection connection = Connection;
            if (connection != null)
            {
                connection.SendPacket(packet);
            }
        }
    }
}
