/*
 * Wraps a readable stream so each Read adds its byte count to a running total, which Position
 * reports, letting a caller watch download progress while it reads. Only reading is supported;
 * seeking, writing and setting the length throw, and disposing the wrapper disposes the inner
 * stream.
 */
using System.IO;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Read-only wrapper over a response stream that counts the bytes read off the wire.
    /// </summary>
    public class DownloadStream : Stream
    {
        private readonly Stream _inner;

        public DownloadStream(Stream inner)
        {
            _inner = inner;
        }

        public long CurrentTotalBytesRead { get; private set; }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var read = _inner.Read(buffer, offset, count);
            // Adds the bytes actually returned, which can be fewer than count and is 0 at end of
            // stream, so the total stays exact.
            CurrentTotalBytesRead += read;
            return read;
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => _inner.Length;
        public override long Position { get => CurrentTotalBytesRead; set => throw new System.NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new System.NotSupportedException();
        public override void SetLength(long value) => throw new System.NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new System.NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
