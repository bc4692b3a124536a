/*
 * Moves whole tables between the client and the servlet over HTTP for a Saas2Connection. Each bulk
 * call parses the connection's string again to get the URL and certificate values. It sends them
 * as X-TORMETO-* content headers on a POST, together with the schema (the connection's Database),
 * the table name and the comma-joined column names. BulkSelectAsync posts an empty body to
 * bulk/BulkCopyOut and wraps the response stream in a BulkCopyOutReader. BulkInsertAsync streams a
 * DbBackupFile as UTF-8 text, gzip-wrapped when the config allows it, to bulk/BulkCopyIn, and
 * returns the reply body parsed as an int.
 */
namespace TORMETO.SaasClient2
{
    using TORMETO.BaseFramework;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class Saas2BulkCopy : IDbBulkCopy
    {
        /// <summary>
        /// Only the connection is stored. Its connection string is parsed again on every bulk call,
        /// so changes made to it after construction still apply.
        /// </summary>
        public Saas2BulkCopy(Saas2Connection connection)
        {
            if (connection == null) {
                throw new ArgumentNullException("connection");
            }

            this.Connection = connection;
        }

        private Saas2Connection Connection { get; }

        /// <summary>
        /// Returns true unconditionally, as CanBulkInsert does, so both directions are reported
        /// available for every connection.
        /// </summary>
        public bool CanBulkSelect
        {
            get
            {
                return true;
            }
        }

        public bool CanBulkInsert
        {
            get
            {
                return true;
            }
        }

        public async Task<IDataReader> BulkSelectAsync(string tableName, IEnumerable<DbTableColumn> columns, CancellationToken cancellationToken)
        {
            // An empty column sequence is rejected with the same exception as a null one; the
            // names are needed to build the X-TORMETO-ColumnNames header.
            if (string.IsNullOrEmpty(tableName)) {
                throw new ArgumentNullException("tableName");
            } else if (columns == null || !columns.Any()) {
                throw new ArgumentNullException("columns");
            }

            try {
                var conn = new Saas2ConnectionStringBuilder(this.Connection.ConnectionString);
                if (string.IsNullOrEmpty(conn.Url)) {
                    throw new Saas2Exception("接続文字列に Url が設定されていません。");
                }

                var names = columns.Select(c => c.Name);
                // The body is empty; all request details travel in the headers set below.
                var postContent = new StringContent(string.Empty);
                postContent.Headers.Set("X-TORMETO-CertToken", conn.CertToken);
                postContent.Headers.Set("X-TORMETO-CertInnerAddress", conn.CertInnerAddress);
                postContent.Headers.Set("X-TORMETO-Schema", this.Connection.Database);
                postContent.Headers.Set("X-TORMETO-TableName", tableName);
                postContent.Headers.Set("X-TORMETO-ColumnNames", string.Join(",", names));
                var uri = conn.Url.CombineUri("bulk/BulkCopyOut");
                var httpClient = Saas2Connection.GetHttpClient(uri, -1); // HttpClient はインスタンスを使い回す

                using (var request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = postContent }) {
                    // ResponseHeadersRead returns as soon as the headers arrive, so rows are
                    // pulled from the network while the returned reader is read rather than
                    // buffered first. The response stream's lifetime passes to that reader.
                    var res = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    await res.ThrowIfServletErrorAsync().ConfigureAwait(false);

                    var contentType = res.Content.Headers.ContentType;

                    var stream = await res.Content.ReadAsStreamAsync().ConfigureAwait(false);
                    // The text is decoded with the charset named in the response Content-Type; the
                    // requested columns give the reader its field list.
                    return new BulkCopyOutReader(columns, new StreamReader(stream, Encoding.GetEncoding(contentType.CharSet)));
                }
            } catch (Exception) {
                throw;
            }
        }

        public async Task<int> BulkInsertAsync(DbBackupFile file, CancellationToken cancellationToken)
        {
            if (file == null) {
                throw new ArgumentNullException("file");
            }

            try {
                var conn = new Saas2ConnectionStringBuilder(this.Connection.ConnectionString);
                if (string.IsNullOrEmpty(conn.Url)) {
                    throw new Saas2Exception("接続文字列に Url が設定されていません。");
                }

                var names = file.Columns.Select(c => c.Name);
                // BulkCopyInStream renders the file's rows as UTF-8 text that StreamContent reads
                // while the request is sent. The using block keeps it open until the response has
                // arrived.
                using (var stream = new BulkCopyInStream(file, Encoding.UTF8)) {
                    HttpContent postContent = new StreamContent(stream);
                    postContent.Headers.Set("X-TORMETO-CertToken", conn.CertToken);
                    postContent.Headers.Set("X-TORMETO-CertInnerAddress", conn.CertInnerAddress);
                    postContent.Headers.Set("X-TORMETO-Schema", this.Connection.Database);
                    postContent.Headers.Set("X-TORMETO-TableName", file.Table);
                    postContent.Headers.Set("X-TORMETO-ColumnNames", string.Join(",", names));
                    // The declared charset matches the Encoding.UTF8 passed to BulkCopyInStream
                    // above.
                    postContent.Headers.ContentType = new MediaTypeHeaderValue("text/plain") { CharSet = Encoding.UTF8.WebName };
                    // Compression wraps content whose X-TORMETO headers are already set; AllowGzip
                    // defaults to true in Saas2Config.Load.
                    if (Saas2Connection.Config.AllowGzip) {
                        postContent = new GZipCompressContent(postContent);
                    }
                    var uri = conn.Url.CombineUri("bulk/BulkCopyIn");
                    var httpClient = Saas2Connection.GetHttpClient(uri, -1); // HttpClient はインスタンスを使い回す
                    var request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = postContent };
                    // Chunked transfer lets the body go out as it is produced, without a
                    // Content-Length.
                    request.Headers.TransferEncodingChunked = true;

                    var res = await httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
                    await res.ThrowIfServletErrorAsync().ConfigureAwait(false);

                    var contentType = res.Content.Headers.ContentType;

                    // The reply body must be a bare integer; int.Parse throws a FormatException
                    // otherwise.
                    return int.Parse(await res.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            } catch (Exception) {
                throw;
            }
        }
    }
}
