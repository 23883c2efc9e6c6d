/*
 * Base for the MCS channel connections. Connect creates a CommunicationThread that opens a channel
 * through the ComEndPoint and wraps its stream in an MCS reader and writer. It then starts a
 * background thread that keeps calling the subclass's MainLoop until told to exit, and the
 * subclass reaches that thread's streams through the Reader and Writer properties. A non-null
 * _communication is what counts as connected, and Disconnect stops the thread and closes the
 * streams and channel. An error escaping MainLoop ends the thread and terminates the CommManager
 * instance.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

using Cyletec.Alto.Foundation.Communications;
using BraraTia.SoundMaker.Framework.Preview.Communications;

namespace BraraTia.Cafe.Preview.MCS
{
    /// <summary>
    /// MCS通信クラスの基底
    /// </summary>
    public abstract class MCSConnection : CommConnection
    {
        /// <summary>
        /// ベースチャンネル番号
        /// </summary>
        protected const uint _baseChannel = 54084;

        /// <summary>
        /// MCS通信
        /// </summary>
        private volatile CommunicationThread _communication;

        public MCSConnection()
        {
        }

        public IComEndPoint ComEndPoint { get; set; }
        public object Port { get; set; }

        /// <summary>
        /// Opens the channel through the ComEndPoint and Port properties, which must be set first;
        /// hostName only feeds the thread's display name. On failure _communication is reset to
        /// null, so IsConnected stays false.
        /// </summary>
        public virtual bool Connect( IPEndPoint ipEndPoint, string hostName )
        {
            // Port 0 and channel 0 go only into the name, so with hostName "pc" a control
            // connection is named "MCSCtrlConnection pc:0 channel 0x0".
            _communication = new CommunicationThread( this, hostName, 0, 0 );
            if ( false == _communication.Connect( ComEndPoint, Port ) )
            {
                _communication = null;
                return false;
            }
            ShowMessage( "通信開始 : " + _communication );
            return true;
        }

        /// <summary>
        /// The parameterless overload always reports failure; connecting goes through the overload
        /// that takes an endpoint and a host name.
        /// </summary>
        public override bool Connect()
        {
            return false;
        }
        /// <summary>
        /// 接続の完了
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                // 接続中
                return ( _communication != null );
            }
        }

        public override void Disconnect()
        {
            // A timeout of -1 makes the thread join wait without limit.
            Disconnect( -1 );
        }

        public override void Disconnect( int timeout )
        {
            if ( false == this.IsConnected )
            {
                // Disconnecting when not connected returns at once, so repeated calls do nothing.
                return;
            }

            // 切断
            string message = _communication.ToString();
            // The message text is captured before this call because _communication becomes null
            // right after it.
            _communication.Disconnect( timeout );
            _communication = null;
            ShowMessage( "通信停止 : " + message );
        }

        /// <summary>
        /// 終了すべきか
        /// </summary>
        /// <returns>終了の指示があった場合にtrue</returns>
        public bool IsWantToExit
        {
            get
            {
                // A pending external disconnect counts as an exit request first; without a
                // connection the answer is false, and otherwise the thread's own exit flag
                // decides.
                if ( this.DisconnectingFlag )
                {
                    return true;
                }

                if ( !this.IsConnected )
                {
                    return false;
                }
                return _communication.IsWantToExit;
            }
        }

        public bool DisconnectingFlag
        {
            get
            {
                // Reads false when not connected.
                return
                (
                    ( _communication != null )
                    ?
                    ( _communication.DisconnectingFlag )
                    :
                    false
                );
            }
            set
            {
                // Setting the flag with no connection does nothing, so the value is not kept for a
                // later Connect.
                if ( _communication != null )
                {
                    _communication.DisconnectingFlag = value;
                }
            }
        }

        /// <summary>
        /// 全般の処理を行います
        /// </summary>
        public override void SendPacket( CommPacket packet )
        {
        }

        public override string ToString()
        {
            // Gives the concrete type name, such as "MCSFuncConnection", which CommunicationThread
            // puts at the start of its own name.
            return this.GetType().Name;
        }

        /// <summary>
        /// チャンネル番号
        /// </summary>
        public abstract uint Channel { get; }
        /// <summary>
        /// MCS通信を読み取り通信用のスレッドのメインループ
        /// </summary>
        /// <remarks>
        /// A task for processing of MCS communication
        /// </remarks>
        public abstract void MainLoop();

        /// <summary>
        /// メッセージを表示します。
        /// </summary>
        protected void ShowMessage( string text )
        {
        }

        /// <summary>
        /// エラーメッセージを表示
        /// </summary>
        protected void ShowError( string text )
        {
        }

        /// <summary>
        /// 読み取りストリーム
        /// </summary>
        /// <remarks>
        /// MCS通信する際に最適化された読み込みストリームを操作できます。<br/>
        /// データがない場合は・読みこむまで待機します。
        /// </remarks>
        protected ProtocolSoundReader Reader
        {
            // Goes through _communication, so reading it while disconnected throws
            // NullReferenceException.
            get { return _communication.Reader; }
        }
        /// <summary>
        /// 書き込みストリーム
        /// </summary>
        /// <remarks>
        /// MCS通信する際に最適化された書き込みストリームを操作できます。<br/>
        /// データがない場合は・読みこむまで待機します。
        /// </remarks>
        protected ProtocolSoundWriter Writer
        {
            get { return _communication.Writer; }
        }

        /// <summary>
        /// 受信のタイムアウト[ms]
        /// </summary>
        /// <value>ミリ秒単位でタイムアウトを設定します</value>
        protected int ReceiveTimeout
        {
            // Like Reader, this needs a live connection; the inner setter then forwards the value
            // to the channel only if one is open.
            set { _communication.ReceiveTimeout = value; }
        }
        /// <summary>
        /// 送信のタイムアウト[ms]
        /// </summary>
        /// <value>ミリ秒単位でタイムアウトを設定します</value>
        protected int SendTimeout
        {
            set { _communication.SendTimeout = value; }
        }

        /// <summary>
        /// 通信を行うスレッド
        /// </summary>
        protected class CommunicationThread
        {
            /// <summary>
            /// 通信待機時間[ms]
            /// </summary>
            private const int MCSDefaultTimeout = 5000;
            private const int MCSChannelOpenTimeout = 5000;
            /// <summary>
            /// スレッドの終了を待機時間
            /// </summary>
            private const int WaitForThreadExitTime = 100;

            /// <summary>
            /// Only records the owner and builds the display name; nothing is opened until Connect.
            /// </summary>
            public CommunicationThread( MCSConnection connection, string hostName, int port, uint channel )
            {
                _connection = connection;
                _name = _connection + " " + hostName + ":" + port + " channel 0x" + channel.ToString( "x" );
            }

            /// <summary>
            /// TCPのコネクションを確立します。
            /// </summary>
            /// <returns>接続に成功すれば真</returns>
            public bool Connect( IComEndPoint comEndPoint, object port )
            {
                try
                {
                    IComChannel comChannel = null;
                    // The timer fires once, after 3000 ms, and disconnects the endpoint; that
                    // turns IsConnected false and ends the polling loop, which bounds the wait for
                    // the channel to appear.
                    using ( var connectTimer = new System.Threading.Timer( ( state ) =>
                    {
                        comEndPoint.Disconnect();
                    }, null, 3000, Timeout.Infinite ) )
                    {
                        while ( true )
                        {
                            // Locking the endpoint keeps the connected check and the open together
                            // against other threads that use the same endpoint.
                            lock ( comEndPoint )
                            {
                                if ( !comEndPoint.IsConnected ) { break; }
                                comChannel = comEndPoint.OpenChannel( port );
                            }
                            // OpenChannel gives null while the port name is not yet known, so the
                            // loop retries every 10 ms.
                            if ( comChannel != null ) { break; }
                            System.Threading.Thread.Sleep( 10 );
                        }
                    }
                    _comChannel = comChannel;
                    // A null channel here means the endpoint disconnected, or the timer fired,
                    // before the port appeared.
                    if ( _comChannel == null ) { return false; }

                    System.IO.Stream stream;
                    // For a HostIOCafeChannel the raw TcpClient stream is used instead of the
                    // channel's wrapped stream, so the MCS reader and writer sit directly on the
                    // network stream.
                    if ( _comChannel is HostIOCafeChannel )
                    {
                        stream = ( (HostIOCafeChannel)_comChannel ).TcpClient.GetStream();
                    }
                    else
                    {
                        stream = _comChannel.GetStream();
                    }
                    // Writer and reader share one stream; in the shown MainLoop implementations
                    // both are used only on the communication thread.
                    _writer = new MCSProtocolSoundWriter( stream );
                    _reader = new MCSProtocolSoundReader( stream );
                }
                catch ( System.Exception ex )
                {
                    ShowError( string.Format( "TCP/IP接続に失敗しました。{0}\r\n{1}", ToString(), ex.Message ) );
                    // With no thread started yet, Disconnect(0) only closes whatever reader,
                    // writer and channel were already created.
                    this.Disconnect( 0 );
                    return false;
                }

                try
                {
                    _thread      = new Thread( new ThreadStart( this.ThreadMain ) );
                    _thread.Name = this.ToString();
                    // As a background thread it does not keep the process alive at exit.
                    _thread.IsBackground = true;
                    _thread.Start();
                }
                catch ( System.Exception ex )
                {
                    ShowError( string.Format( "スレッドの開始に失敗しました。{0}\r\n{1}", this.ToString(), ex.Message ) );
                    this.Disconnect( 0 );
                    return false;
                }

                return true;
            }

            /// <summary>
            /// スレッドのメインループ
            /// </summary>
            /// <remarks>
            /// 受信メインループを繰り返します
            /// </remarks>
            public void ThreadMain()
            {
                try
                {
                    // A MainLoop pass can block on a read, so the exit flag is only seen between
                    // passes.
                    while ( false == _wantToExit )
                    {
                        _connection.MainLoop();
                        // Sleep(0) gives up the rest of the time slice between passes.
                        Thread.Sleep( 0 );
                    }
                    // After a requested exit the flag is already set, so Disconnect takes the
                    // short path: a 100 ms pause, then closing the streams and channel from this
                    // thread.
                    this.Disconnect( -1 );
                }
                catch ( System.Exception ex )
                {
                    // Errors after an exit request, such as a read failing because the streams
                    // were closed, are not reported.
                    if ( false == _wantToExit )
                    {
                        string errorMessage = ex.Message;
                        if ( ex.InnerException != null )
                        {
                            errorMessage += "\r\n" + ex.InnerException.Message;
                        }
                        ShowError( string.Format( "MCS通信に問題が発生しました。{0}\r\n{1}", this.ToString(), errorMessage ) );
                    }
                    _wantToExit = true;

                    if ( ex.Message != null )
                    {
                        // Any error escaping MainLoop stops the whole communication manager, not
                        // just this channel, after its message is stored as LastError.
                        CommManager.Instance.LastError = ex.Message;
                    }
                    CommManager.Instance.Terminate();
                }
            }

            /// <summary>
            /// スレッドを終了させて変数を開放
            /// </summary>
            public void Disconnect( int timeout )
            {
                // スレッドを終了させて変数を開放
                if ( null != _thread )
                {
                    // Only the first caller sets the flag and joins; timeout 0 makes Join return
                    // at once, and -1 waits until the loop finishes its current pass.
                    if ( !_wantToExit )
                    {
                        _wantToExit = true;
                        _thread.Join( timeout ); // 終了するまで待機
                        if ( null != _thread ) // 待機が失敗した場合は処理を終了
                        {
                            _thread.Abort();
                        }
                    }
                    else
                    {
                        // A later caller, including the thread itself on its way out, pauses 100
                        // ms instead of joining.
                        Thread.Sleep( WaitForThreadExitTime );
                    }
                    _thread = null;
                }

                // Closed in the order reader, writer, channel, each then set to null so a repeated
                // Disconnect skips it.
                if ( null != _reader )
                {
                    _reader.Close();
                    _reader = null;
                }
                if ( null != _writer )
                {
                    _writer.Close();
                    _writer = null;
                }
                if ( _comChannel != null )
                {
                    _comChannel.Close();
                    _comChannel = null;
                }
            }

            /// <summary>
            /// 受信のタイムアウト[ms]
            /// </summary>
            /// <value>ミリ秒単位でタイムアウトを設定します</value>
            public int ReceiveTimeout
            {
                set
                {
                    if ( _comChannel != null )
                    {
                        _comChannel.ReceiveTimeout = value;
                    }
                }
            }
            /// <summary>
            /// 送信のタイムアウト[ms]
            /// </summary>
            /// <value>ミリ秒単位でタイムアウトを設定します</value>
            public int SendTimeout
            {
                set
                {
                    if ( _comChannel != null )
                    {
                        _comChannel.SendTimeout = value;
                    }
                }
            }

            /// <summary>
            /// 読み取りストリーム
            /// </summary>
            /// <remarks>
            /// MCS通信する際に最適化された読み込みストリームを操作できます。<br/>
            /// データがない場合は・読みこむまで待機します。
            /// </remarks>
            public ProtocolSoundReader Reader
            {
                get { return _reader; }
            }
            /// <summary>
            /// 書き込みストリーム
            /// </summary>
            /// <remarks>
            /// MCS通信する際に最適化された書き込みストリームを操作できます。<br/>
            /// データがない場合は・読みこむまで待機します。
            /// </remarks>
            public ProtocolSoundWriter Writer
            {
                get { return _writer; }
            }

            public override string ToString()
            {
                return _name;
            }

            /// <summary>
            /// 終了すべきか
            /// </summary>
            /// <returns>終了の指示があった場合にtrue</returns>
            public bool IsWantToExit
            {
                get { return _wantToExit; }
            }

            /// <summary>
            /// 外部から切断する処理を開始する設定
            /// </summary>
            public bool DisconnectingFlag
            {
                get { return _disconnectingFlag; }
                // Only stored here; the owner's IsWantToExit reads it to treat an outside
                // disconnect as an exit request.
                set { _disconnectingFlag = value; }
            }

            /// <summary>
            /// メッセージを表示します。
            /// </summary>
            protected void ShowMessage( string text )
            {
            }

            /// <summary>
            /// エラーメッセージを表示
            /// </summary>
            protected void ShowError( string text )
            {
            }

            private volatile MCSConnection _connection;
            private volatile string _name;

            /// <summary>
            /// Set only once Connect opens a channel, so timeouts set before that are not applied.
            /// </summary>
            private IComChannel _comChannel;

            /// <summary>
            /// 送信用のストリーム
            /// </summary>
            private volatile ProtocolSoundWriter _writer;
            private volatile ProtocolSoundReader _reader;
            /// <summary>
            /// 通信用のスレッド
            /// </summary>
            private volatile Thread _thread;
            /// <summary>
            /// スレッドを終了させる指示
            /// </summary>
            private volatile bool _wantToExit;
            /// <summary>
            /// 切断を行う設定
            /// </summary>
            private volatile bool _disconnectingFlag;
        }
    }
}
