using System;
using System.IO;
using System.Net.Sockets;

namespace Cyletec.Alto.Foundation.Communications
{
    /// <summary>
    /// TCP/IP の通信チャネル
    /// </summary>
    public class HostIOCafeChannel : IComChannel, IDisposable
    {
        private readonly int port;
        private readonly string portName;

        private TcpClient tcpClient;
        private HostIOCafeStream cachedStream;

        /// <summary>
        /// Timeouts are in milliseconds, so 1000 is one second.
        /// </summary>
        private int sendTimeout    = 1 * 1000; // 1秒
        private int receiveTimeout = 1 * 1000; // 1秒
        private int keepAliveTimeout = 1 * 1000; // 1秒

        /// <summary>
        /// The protected constructor leaves the port name empty.
        /// </summary>
        protected HostIOCafeChannel( int port )
        {
            this.port = port;
            this.portName = string.Empty;
        }
        private HostIOCafeChannel( int port , string portName )
        {
            this.port = port;
            this.portName = portName;
        }

        ~HostIOCafeChannel()
        {
            Close();
        }

        /// <summary>
        /// ポート番号
        /// </summary>
        public int Port
        {
            get { return this.port; }
        }
        /// <summary>
        /// ポート名
        /// </summary>
        public string PortName
        {
            get { return this.portName; }
        }

        /// <summary>
        /// 送信タイムアウトの時間です。
        /// </summary>
        public int SendTimeout
        {
            get { return this.sendTimeout; }
            set
            {
                // Setting the current value again does nothing.
                if ( this.sendTimeout == value ) { return; }

                this.sendTimeout = value;

                if ( this.tcpClient != null )
                {
                    this.tcpClient.SendTimeout = value;
                }
            }
        }
        /// <summary>
        /// 受信タイムアウトの時間です。
        /// </summary>
        public int ReceiveTimeout
        {
            get { return this.receiveTimeout; }
            set
            {
                if ( this.receiveTimeout == value ) { return; }

                this.receiveTimeout = value;

                if ( this.tcpClient != null )
                {
                    this.tcpClient.ReceiveTimeout = value;
                }
            }
        }

        /// <summary>
        /// A value of 0 turns keep-alive off; any other value turns it on and sets the idle time
        /// before probes, in milliseconds.
        /// </summary>
        public int KeepAliveTimeout
        {
            get { return this.keepAliveTimeout; }
            set
            {
                if ( this.keepAliveTimeout == value ) { return; }

                this.keepAliveTimeout = value;
                this.ApplyKeepAliveTimeout();
            }
        }

        /// <summary>
        /// ポート名を指定して、HostIOのチャネルを開きます。
        /// </summary>
        /// <param name="port">ポート番号</param>
        /// <param name="portName">ポート名</param>
        /// <returns>HostIOのチャネル</returns>
        public static IComChannel Open( int port , string portName )
        {
            var channel = new HostIOCafeChannel( port , portName );
            try
            {
                channel.Open();
            }
            catch
            {
                // On a failed connect the half-built channel is closed and its finalizer
                // suppressed before the exception is rethrown.
                channel.Dispose();
                throw;
            }
            return channel;
        }

        /// <summary>
        /// 開かれていますか？
        /// </summary>
        public bool IsOpened
        {
            // Close does not clear the fields, so after closing this relies on Connected turning
            // false.
            get { return this.tcpClient != null && this.tcpClient.Connected; }
        }

        /// <summary>
        /// コネクションを閉じます。
        /// </summary>
        public void Close()
        {
            OnClosing();

            if ( this.cachedStream != null )
            {
                this.cachedStream.Close();
            }
            if ( this.tcpClient != null )
            {
                this.tcpClient.Close();
            }

            OnClosed();
        }

        public void Dispose()
        {
            Close();
            // After an explicit Dispose the finalizer does not run Close a second time.
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// ストリームを取得します
        /// </summary>
        /// <returns>ストリーム</returns>
        public System.IO.Stream GetStream()
        {
            // Returns null before Open; after Close it still returns the closed wrapper.
            if ( this.tcpClient == null ) { return null; }
            return this.cachedStream;
        }

        public TcpClient TcpClient
        {
            get { return tcpClient; }
        }

        protected virtual void OnOpened()
        { }
        protected virtual void OnClosing()
        { }
        protected virtual void OnClosed()
        { }

        /// <summary>
        /// コネクションを開きます
        /// </summary>
        protected void Open()
        {
            // This constructor connects immediately and throws if nothing is listening on the
            // port.
            this.tcpClient = new TcpClient( "127.0.0.1" , this.port );
            // Keep-alive and timeouts can only be applied once the client exists, which is why the
            // setters hold their values until now.
            this.ApplyKeepAliveTimeout();
            this.tcpClient.SendTimeout = this.SendTimeout;
            this.tcpClient.ReceiveTimeout = this.ReceiveTimeout;
            this.cachedStream = new HostIOCafeStream( this.tcpClient.GetStream() );
        }

        private void ApplyKeepAliveTimeout()
        {
            if ( this.tcpClient == null ) { return; }

            // The 12 bytes form three 4-byte integers for the socket's keep-alive control: on/off,
            // idle time, and a probe interval left at 0.
            var options = new byte[12];
            // For example, keepAliveTimeout 1000 writes on/off 1 and an idle time of 1000 ms.
            BitConverter.GetBytes( keepAliveTimeout == 0 ? 0 : 1 ).CopyTo( options , 0 );
            BitConverter.GetBytes( keepAliveTimeout ).CopyTo( options , 4 );
            this.tcpClient.Client.IOControl( IOControlCode.KeepAliveValues , options , null );
        }
    }

}
