/*
 * Wraps a NetworkStream as a forward-only Stream: reads, writes and flushes pass straight through,
 * while length, position, seeking and resizing throw NotSupportedException. Disposing this stream
 * closes the wrapped NetworkStream, so the wrapper owns it.
 */
using System.IO;
using System.Net.Sockets;

namespace Cyletec.Alto.Foundation.Communications
{
    /// <summary>
    /// HostIO チャンネルのストリームです。TCP の NetworkStream へそのまま読み書きします。
    /// </summary>
    public class HostIOCafeStream : Stream
    {
        private readonly NetworkStream _stream;

        /// <summary>
        /// NetworkStream を包みます。
        /// </summary>
        public HostIOCafeStream(NetworkStream stream)
        {
            _stream = stream;
        }

        public override bool CanRead
        {
            get { return _stream.CanRead; }
        }

        /// <summary>
        /// Always false, matching Length, Position, Seek and SetLength, which all throw.
        /// </summary>
        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return _stream.CanWrite; }
        }

        public override long Length
        {
            get { throw new System.NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new System.NotSupportedException(); }
            set { throw new System.NotSupportedException(); }
        }

        public override void Flush()
        {
            _stream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // May return fewer bytes than count, so callers that need an exact size must loop; 0
            // means the remote side closed the connection.
            return _stream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new System.NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new System.NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _stream.Write(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            // Closes the network stream only on explicit disposal, not on the finalizer path.
            if (disposing)
            {
                _stream.Close();
            }
            base.Dispose(disposing);
        }
    }
}
