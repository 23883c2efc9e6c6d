/*
 * A pass-through Stream for MCS channels. Reads, writes and Flush go straight to the wrapped
 * stream, while seeking and length queries are rejected. Disposal closes the wrapped stream unless
 * the wrapper was created with leaveOpen.
 */
using System.IO;

namespace BraraTia.Cafe.Preview.MCS
{
    /// <summary>
    /// MCS チャンネルのストリームです。中のストリームへそのまま読み書きし、leaveOpen でなければ閉じるときに中も閉じます。
    /// </summary>
    public class MCSStream : Stream
    {
        private readonly Stream _stream;
        private readonly bool _leaveOpen;

        /// <summary>
        /// ストリームを包みます。
        /// </summary>
        public MCSStream(Stream stream, bool leaveOpen)
        {
            _stream = stream;
            _leaveOpen = leaveOpen;
        }

        /// <summary>
        /// 包んでいるストリームです。
        /// </summary>
        public Stream BaseStream
        {
            get { return _stream; }
        }

        public override bool CanRead
        {
            get { return _stream.CanRead; }
        }

        public override bool CanSeek
        {
            // Always false, matching Length, Position, Seek and SetLength, which all throw
            // NotSupportedException even if the wrapped stream could seek.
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
            // Returns whatever the wrapped stream returns, so a read can deliver fewer bytes than
            // count, and 0 at the end.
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
            // Only an explicit Dispose or Close (disposing true) closes the wrapped stream, and
            // only when leaveOpen was false; base.Dispose runs in every case.
            if (disposing && !_leaveOpen)
            {
                _stream.Close();
            }
            base.Dispose(disposing);
        }
    }
}
