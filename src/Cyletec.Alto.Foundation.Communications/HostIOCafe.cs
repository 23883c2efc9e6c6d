/*
 * Process-wide endpoint for HostIO connections. Connect opens a port-mapping channel whose opened
 * and closed events keep a table from channel name to local port; when a SynchronizationContext is
 * supplied, those updates are posted to it. OpenChannel looks a name up in that table and opens a
 * TCP channel to the mapped port, returning null while the name is unknown. Connect and Disconnect
 * run under one static lock. Disconnect closes the mapping channel and clears the table once the
 * connect count drops to zero, and IsConnected needs both a positive count and an open mapping
 * channel.
 */
using System.Collections.Generic;
using System.Threading;

namespace Cyletec.Alto.Foundation.Communications
{
    public sealed class HostIOCafe : IComEndPoint
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        private static readonly HostIOCafe instance = new HostIOCafe();
        /// <summary>
        /// ロック
        /// </summary>
        private static readonly object connectLock = new object();

        /// <summary>
        /// プライベートコンストラクタです。
        /// </summary>
        private HostIOCafe()
        {
        }

        /// <summary>
        /// インスタンスです。
        /// </summary>
        public static IComEndPoint Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 接続済みですか？
        /// </summary>
        public bool IsConnected
        {
            // The count alone is not enough; the mapping channel must also still report an open
            // connection.
            get { return 0 < this.connectCount && this.portMappingChannel != null && this.portMappingChannel.IsOpened; }
        }

        /// <summary>
        /// リトルエンディアンですか？
        /// </summary>
        public bool IsLittleEndian
        {
            // Always false: data from the target is big-endian.
            get { return false; } // WiiHIOもCafeHIOもビッグエンディアン
        }

        /// <summary>
        /// チャンネルを開きます。
        /// </summary>
        /// <param name="portName">チャンネル名</param>
        /// <returns>チャンネル</returns>
        public IComChannel OpenChannel( string portName )
        {
            lock ( connectLock )
            {
                HostIOCafeChannelInfo channelInfo;
                // A name not yet announced, or already removed, gives null, so callers can poll.
                if ( !this.channelInfos.TryGetValue( portName, out channelInfo ) ) { return null; }
                return HostIOCafeChannel.Open( channelInfo.Port, portName );
            }
        }

        /// <summary>
        /// EventHandlerの引数で渡されてくるSynchronizationContextを受け取り処理の格納を依頼します。
        /// </summary>
        /// <param name="syncContext">EventHandlerの引数で渡されてくるSynchronizationContext</param>
        public void Connect( SynchronizationContext syncContext )
        {
            lock ( connectLock )
            {
                // While a mapping channel exists, a repeat Connect returns at once and leaves
                // connectCount and the stored context unchanged.
                if ( this.portMappingChannel != null ) { return; }

                this.syncContext = syncContext;

                try
                {
                    this.portMappingChannel = new HostIOCafePortMappingChannel();

                    this.portMappingChannel.ChannelOpend += ( sender , e ) =>
                    {
                        // Posting runs the table update on the context's thread; with no context
                        // it runs on the thread raising the event.
                        if ( null != this.syncContext )
                        {
                            this.syncContext.Post( state => OnChannelOpened( ((HostIOCafeChannelEventArgs)state).ChannelInfo ) , e );
                        }
                        else
                        {
                            OnChannelOpened( e.ChannelInfo );
                        }
                    };
                    this.portMappingChannel.ChannelClosed += ( sender , e ) =>
                    {
                        if ( null != this.syncContext )
                        {
                            this.syncContext.Post( state => OnChannelClosed( ((HostIOCafeChannelEventArgs)state).ChannelInfo ) , e );
                        }
                        else
                        {
                            OnChannelClosed( e.ChannelInfo );
                        }
                    };

                    this.portMappingChannel.Open();
                }
                catch
                {
                    // Disconnect here finds connectCount not yet raised and closes the mapping
                    // channel if one was created; its own errors are ignored so the original
                    // exception is rethrown.
                    try
                    {
                        this.Disconnect();
                    }
                    catch
                    {
                    }
                    throw;
                }

                // The count rises only after Open succeeds, so IsConnected stays false until then.
                this.connectCount++;
            }
        }

        /// <summary>
        /// 切断を行います。
        /// </summary>
        public void Disconnect()
        {
            lock ( connectLock )
            {
                if ( this.portMappingChannel == null ) { return; }

                // With a count above one, Disconnect only decrements it; the channel is closed
                // when the count reaches zero, or when it was already zero.
                if ( 0 < this.connectCount )
                {
                    this.connectCount--;

                    if ( 0 < this.connectCount ) { return; }
                }

                this.portMappingChannel.Close();
                this.portMappingChannel = null;

                // Clearing the table means ports learned during this connection are not reused
                // after a later Connect.
                this.channelInfos.Clear();
            }
        }

        IComChannel IComEndPoint.OpenChannel( object port )
        {
            // A non-string port becomes null, and the dictionary lookup throws
            // ArgumentNullException for a null key.
            return this.OpenChannel( port as string );
        }

        #region private
        private int connectCount;
        private readonly Dictionary<string , HostIOCafeChannelInfo> channelInfos = new Dictionary<string , HostIOCafeChannelInfo>();

        private HostIOCafePortMappingChannel portMappingChannel;
        private SynchronizationContext syncContext = null;

        private void OnChannelOpened( HostIOCafeChannelInfo channelInfo )
        {
            // With no context, a channel announced while Open is still running arrives before
            // connectCount is raised and is dropped here.
            if ( !this.IsConnected ) { return; }

            // For a duplicate name, the first entry's port is kept.
            if ( this.channelInfos.ContainsKey( channelInfo.Name ) ) { return; }

            this.channelInfos.Add( channelInfo.Name , channelInfo );
        }
        private void OnChannelClosed( HostIOCafeChannelInfo channelInfo )
        {
            // Removing a name that is not in the table does nothing.
            this.channelInfos.Remove( channelInfo.Name );
        }
        #endregion
    }
}
