/*
 * Turns a text file into a forward-only read stream of bytes in a chosen encoding, holding one
 * chunk at a time. Read decodes up to 4096 characters, encodes them into a fresh byte buffer and
 * hands out slices of it until it is empty before reading the next chunk. Seeking, writing, length
 * and position are not supported.
 */
namespace TORMETO.SaasClient2
{
    using System;
    using System.IO;
    using System.Text;
    using TORMETO.BaseFramework;

    /// <summary>
    /// バックアップファイルの行 (COPY テキスト形式) を指定したエンコーディングのバイト列として順に読み出す、
    /// BulkCopyIn の送信本文のストリームです。ファイル全体をメモリに読み込みません。
    /// </summary>
    public class BulkCopyInStream : Stream
    {
        private readonly StreamReader m_Reader;
        /// <summary>
        /// An Encoder keeps state between chunks, so a surrogate pair split across two reads is
        /// still encoded as one character.
        /// </summary>
        private readonly Encoder m_Encoder;
        private readonly char[] m_Chars = new char[4096];
        private byte[] m_Bytes = new byte[0];
        private int m_BytesOffset;
        private int m_BytesCount;
        private bool m_IsEnd;

        public BulkCopyInStream(DbBackupFile file, Encoding encoding)
        {
            // The source file is always decoded as UTF-8 here; only the output encoding is
            // configurable.
            this.m_Reader = new StreamReader(file.FileName, Encoding.UTF8);
            this.m_Encoder = encoding.GetEncoder();
        }

        public override bool CanRead => true;

        public override bool CanSeek => false;

        public override bool CanWrite => false;

        public override long Length => throw new NotSupportedException();

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Loops because a chunk can encode to zero bytes while the encoder holds a pending
            // high surrogate; it stops once bytes are ready or the end is reached.
            while (this.m_BytesCount == 0 && !this.m_IsEnd) {
                var chars = this.m_Reader.Read(this.m_Chars, 0, this.m_Chars.Length);
                // Zero characters means end of file, and passing that as flush makes the encoder
                // emit anything still buffered.
                this.m_IsEnd = chars == 0;
                this.m_Bytes = new byte[this.m_Encoder.GetByteCount(this.m_Chars, 0, chars, this.m_IsEnd)];
                this.m_BytesCount = this.m_Encoder.GetBytes(this.m_Chars, 0, chars, this.m_Bytes, 0, this.m_IsEnd);
                this.m_BytesOffset = 0;
            }
            // Returns 0 only once the file is exhausted and the buffer drained; a 10000-byte chunk
            // read with count 8192 returns 8192, then 1808.
            var n = Math.Min(count, this.m_BytesCount);
            Array.Copy(this.m_Bytes, this.m_BytesOffset, buffer, offset, n);
            this.m_BytesOffset += n;
            this.m_BytesCount -= n;
            return n;
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                this.m_Reader.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
