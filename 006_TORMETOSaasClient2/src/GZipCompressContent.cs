/*
 * Wraps another HttpContent and gzips its bytes while writing to the transport stream, copying the
 * inner content's headers and adding Content-Encoding gzip.
 */
namespace TORMETO.SaasClient2
{
    using System.IO;
    using System.IO.Compression;
    using System.Net;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// 元の本文を gzip で圧縮して送る HttpContent です。元の本文のヘッダーを引き継ぎ、Content-Encoding: gzip を付けます。
    /// </summary>
    public class GZipCompressContent : HttpContent
    {
        private readonly HttpContent m_Content;

        public GZipCompressContent(HttpContent content)
        {
            this.m_Content = content;
            foreach (var header in content.Headers) {
                this.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            this.Headers.ContentEncoding.Add("gzip");
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            // leaveOpen keeps the transport stream usable, and disposing the GZipStream writes the
            // gzip trailer before the method returns.
            using (var gzip = new GZipStream(stream, CompressionMode.Compress, leaveOpen: true)) {
                await this.m_Content.CopyToAsync(gzip).ConfigureAwait(false);
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            // The compressed size is unknown until written, so no length is offered.
            length = -1;
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                // The wrapped content is owned and disposed along with this one.
                this.m_Content.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
