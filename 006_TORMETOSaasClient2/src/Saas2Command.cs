/*
 * Runs SQL through the servlet's Execute and Fetch endpoints by way of the connection's
 * PostAsyncForSession, sending CommandId, Options and OptionalHeaders with every request. Each
 * execute first snapshots the current parameter values as a row in ParameterValues. After Prepare
 * accepts a single statement, ExecuteNonQuery keeps appending rows and sends them as one batch
 * once the profile's row or size limit is reached; ExecuteFinalNonQuery sends whatever is left.
 * Every send repeats while the server answers 408 (RequestTimeout), and buffered rows are cleared
 * only after a successful reply. Setting CommandText resets the id, the prepared flag and the
 * buffer, so Prepare has to follow it.
 */
namespace TORMETO.SaasClient2
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    [DebuggerDisplay("CommandId = {CommandId}, Database = {Connection.Database}, CommandText = {CommandText}")]
    [DesignerCategory("Code")]
    public class Saas2Command : DbCommand
    {
        /// <summary>
        /// One logger shared by all commands; each public entry point logs a debug call.
        /// </summary>
        private static readonly Logger Logger = Logger.GetInstance();

        /// <summary>
        /// Holds the SQL in two forms: the CommandText getter exposes Named, while requests send
        /// Ordinal.
        /// </summary>
        private CommandText m_CommandText;
        private int m_CommandTimeout;
        private Saas2Connection m_Connection;
        private Saas2Transaction m_Transaction;

        public Saas2Command()
        {
            // Goes through the property setter, so the X-TORMETO-CommandTimeout header holds "0"
            // from construction on.
            this.CommandTimeout = 0;
        }

        /// <summary>
        /// Sent with Execute, Fetch and Cancel to identify this command; renewed whenever the text
        /// changes.
        /// </summary>
        public string CommandId { get; private set; } = Guid.NewGuid().ToString("N");

        public override string CommandText
        {
            get
            {
                return this.m_CommandText?.Named;
            }

            set
            {
                // Assigning the same text keeps the id, the prepared flag and any buffered rows.
                // Assigning null while no text is set also returns here.
                if (this.m_CommandText?.Named == value) {
                    return;
                }

                this.m_CommandText = new CommandText(value ?? string.Empty);
                // The new id and the cleared buffer mean rows collected for the old SQL are never
                // sent with the new text.
                this.CommandId = System.Guid.NewGuid().ToString("N");
                this.Prepared = false;
                this.ClearParameterValues();
            }
        }

        protected override DbParameterCollection DbParameterCollection { get; } = new Saas2ParameterCollection();

        public ServletOptions Options { get; set; }

        public override int CommandTimeout
        {
            get
            {
                return this.m_CommandTimeout;
            }

            set
            {
                this.m_CommandTimeout = value;
                // The header value is the decimal text of the timeout, and each assignment
                // replaces the previous entry.
                this.OptionalHeaders["X-TORMETO-CommandTimeout"] = $"{value}";
            }
        }

        public override System.Data.CommandType CommandType { get; set; }

        protected override System.Data.Common.DbConnection DbConnection
        {
            get
            {
                return this.m_Connection;
            }

            set
            {
                // Only null or a Saas2Connection is accepted, so the casts elsewhere in this class
                // either yield a Saas2Connection or null.
                if (value != null && !(value is Saas2Connection)) {
                    throw new ArgumentException($"{this.GetType().Name} は null または {typeof(Saas2Connection)} 型のオブジェクトのみ受け入れます。");
                }

                this.m_Connection = value as Saas2Connection;
            }
        }

        public override bool DesignTimeVisible
        {
            get
            {
                return false;
            }

            // Assignments are ignored; the getter always reports false.
            set
            {
            }
        }

        protected override DbTransaction DbTransaction
        {
            get
            {
                return this.m_Transaction;
            }

            set
            {
                if (value != null && !(value is Saas2Transaction)) {
                    throw new ArgumentException($"{this.GetType().Name} は null または {typeof(Saas2Transaction)} 型のオブジェクトのみ受け入れます。");
                }

                this.m_Transaction = value as Saas2Transaction;
            }
        }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public IDataReader Reader { get; private set; }

        /// <summary>
        /// Keys are compared case-insensitively, so "x-tormeto-commandtimeout" and the key set by
        /// CommandTimeout refer to the same entry.
        /// </summary>
        public IDictionary<string, string> OptionalHeaders { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Set only by Prepare and cleared by the CommandText setter. It decides whether
        /// ExecuteNonQuery appends rows and buffers them.
        /// </summary>
        public bool Prepared { get; private set; }

        public override void Cancel()
        {
            Logger.Debug();
            // Every exception is swallowed, including the one raised when no connection is set, so
            // Cancel never throws.
            try {
                (this.Connection as Saas2Connection).Cancel(this.CommandId);
            } catch (Exception) {
            }
        }

        public override void Prepare()
        {
            Logger.Debug();
            // Blank pieces are dropped, so "UPDATE t SET a=@a; " counts as one statement and is
            // prepared, while "A; B" counts as two and is not.
            var sqls = this.CommandText.PreprocessParseSql().Split(';').Where(s => !string.IsNullOrWhiteSpace(s));
            if (sqls.Count() > 1) {
                this.Prepared = false;
            } else {
                this.Prepared = true;
            }
        }

        protected override System.Data.Common.DbParameter CreateDbParameter()
        {
            Logger.Debug();
            return new Saas2Parameter();
        }

        protected override void Dispose(bool disposing)
        {
            Logger.Debug();
            base.Dispose(disposing);
            (this.Connection as Saas2Connection)?.RemoveCommand(this);
        }

        /// <summary>
        /// One case-insensitive name-to-value dictionary per execution, in the order the rows were
        /// recorded.
        /// </summary>
        private readonly List<IDictionary<string, object>> ParameterValues = new List<IDictionary<string, object>>();

        /// <summary>
        /// Running estimate of the request size, in bytes, for the rows in ParameterValues; it is
        /// compared with MaxPrepareSize in megabytes.
        /// </summary>
        private int ParameterValuesBytes;

        private void PutParameterValues(bool append)
        {
            var ps = this.Parameters as Saas2ParameterCollection;
            // With no parameters nothing is recorded, and because this return comes first,
            // existing rows are kept even when append is false.
            if (!ps.Any()) {
                return;
            }
            if (!append) {
                this.ClearParameterValues();
            }
            var d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var size = 0;
            foreach (Saas2Parameter p in ps) {
                // When two parameters share a name, compared case-insensitively, only the first
                // one's value is kept and counted.
                if (!d.ContainsKey(p.ParameterName)) {
                    d[p.ParameterName] = p.ServletValue;
                    // Counts the UTF-8 length of the value's text plus a comma, and 2 more for
                    // string and floating-point or decimal values. A string "abc" gives 4 + 2 = 6
                    // bytes; an int 12 gives 3.
                    size += Encoding.UTF8.GetByteCount($"{p.ServletValue},");
                    if (p.ServletValue is string || p.ServletValue is decimal || p.ServletValue is float || p.ServletValue is double) {
                        size += 2;
                    }
                }
            }
            this.ParameterValues.Add(d);
            this.ParameterValuesBytes += size;
        }

        private void ClearParameterValues()
        {
            this.ParameterValues.Clear();
            this.ParameterValuesBytes = 0;
        }

        /// <summary>
        /// 非同期でコマンドを実行し影響を受けた行数を返します。
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override async Task<int> ExecuteNonQueryAsync(CancellationToken cancellationToken)
        {
            Logger.Debug();
            try {
                // Closes a reader left open by an earlier execute before a new request is issued.
                this.Reader?.Close();
                // A prepared command appends this row to the buffer; an unprepared one replaces
                // the buffer with just this row.
                this.PutParameterValues(this.Prepared);

                var conf = Saas2Connection.Config;
                var preparedMaxRowCount = conf.MaxPrepareRowCount;
                // Converts the megabyte setting to bytes; for example 2 becomes 2097152.
                var preparedMaxBytes = conf.MaxPrepareSize * 1024 * 1024;
                // A batched call returns 0 and sends nothing while the command is prepared, has
                // buffered rows (a command without parameters records none and is sent at once), and
                // both the buffered row count and estimated bytes stay under the profile limits; a
                // limit of 0 disables buffering. With the defaults 2000 rows and 2 MB (2 * 1024 *
                // 1024 = 2097152 bytes), the 2000th row or the row that reaches that byte count
                // triggers the send.
                var bufferSql = this.Prepared && this.ParameterValues.Count != 0 && preparedMaxRowCount != 0 && this.ParameterValues.Count < preparedMaxRowCount
                             && preparedMaxBytes != 0 && this.ParameterValuesBytes < preparedMaxBytes;
                if (bufferSql) {
                    return 0;
                }

                // The body carries every buffered row, not only the current one.
                var json = new ExecuteParameter {
                    CommandId = this.CommandId,
                    Sql = this.m_CommandText.Ordinal,
                    ParameterTypes = this.m_CommandText.CreateParameterTypes(this.Parameters as Saas2ParameterCollection), // ↓の最初の実行時だけ抽出すれば十分
                    ParameterValues = this.m_CommandText.CreateParameterValues(this.ParameterValues)
                };

                var conn = this.Connection as Saas2Connection;
                // The first attempt passes false for the flag that the resends below set to true.
                var res = await conn.PostAsyncForSession("Execute", json.toContent(), cancellationToken, false, this.Options, this.OptionalHeaders).ConfigureAwait(false);
                int retryCount = 0;
                while (res.StatusCode == HttpStatusCode.RequestTimeout) { // 既存=InternalCode.CommandTimeoutOutRetry 区別は不可。
                    if (retryCount == 0) { // 2 回目以降は ParameterTypes も ParameterValues も要らないがサーバーの Head は見る。
                        json.Sql = string.Empty;
                        json.ParameterTypes = null;
                        json.ParameterValues.Clear();
                    }
                    // Each 408 response is disposed before the resend replaces it; retryCount only
                    // distinguishes the first resend from later ones.
                    res.Dispose();
                    res = await conn.PostAsyncForSession("Execute", json.toContent(), cancellationToken, true, this.Options, this.OptionalHeaders).ConfigureAwait(false);
                    retryCount++;
                }
                // Errors are raised before the clear below, so on failure the buffered rows remain
                // and go out again with the next send.
                await res.ThrowIfServletErrorAsync().ConfigureAwait(false);
                this.ClearParameterValues();

                var responseJson = await res.Content.ReadAsStringAsync().ConfigureAwait(false);
                // Adds up RecordsAffected over all result sets and skips -1. Results of 3, -1 and
                // 2 give 5.
                using (var reader = new Saas2DataReader(this, responseJson)) {
                    int result = 0;
                    do {
                        if (reader.RecordsAffected != -1) {
                            result += reader.RecordsAffected;
                        }
                    } while (reader.NextResult());
                    return result;
                }
            } catch (Exception) {
                throw;
            }
        }

        public override int ExecuteNonQuery()
        {
            Logger.Debug();
            // Blocks the calling thread until the asynchronous call completes.
            return this.ExecuteNonQueryAsync(CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// 戻り値はバッファ実行した分の上書き回数を返す。
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<int> ExecuteFinalNonQueryAsync(CancellationToken cancellationToken)
        {
            Logger.Debug();
            try {
                this.Reader?.Close();

                var conf = Saas2Connection.Config;

                // An unprepared command never keeps rows after a send, and an empty buffer has
                // nothing left to send; both cases return 0 without a request.
                if (!this.Prepared || this.ParameterValues.Count == 0) {
                    return 0;
                }

                // No PutParameterValues here: only rows buffered by earlier ExecuteNonQuery calls
                // are sent, not the current parameter values.
                var json = new ExecuteParameter {
                    CommandId = this.CommandId,
                    Sql = this.m_CommandText.Ordinal,
                    ParameterTypes = this.m_CommandText.CreateParameterTypes(this.Parameters as Saas2ParameterCollection), // ↓の最初の実行時だけ抽出すれば十分
                    ParameterValues = this.m_CommandText.CreateParameterValues(this.ParameterValues)
                };
                var conn = this.Connection as Saas2Connection;
                var res = await conn.PostAsyncForSession("Execute", json.toContent(), cancellationToken, false, this.Options, this.OptionalHeaders).ConfigureAwait(false);
                int retryCount = 0;
                while (res.StatusCode == HttpStatusCode.RequestTimeout) { // 既存=InternalCode.CommandTimeoutOutRetry 区別は不可。
                    if (retryCount == 0) { // 2 回目以降は ParameterTypes も ParameterValues も要らないがサーバーの Head は見る。
                        json.Sql = string.Empty;
                        json.ParameterTypes = null;
                        json.ParameterValues.Clear();
                    }
                    res.Dispose();
                    res = await conn.PostAsyncForSession("Execute", json.toContent(), cancellationToken, true, this.Options, this.OptionalHeaders).ConfigureAwait(false);
                    retryCount++;
                }
                await res.ThrowIfServletErrorAsync().ConfigureAwait(false);
                this.ClearParameterValues();

                var responseJson = await res.Content.ReadAsStringAsync().ConfigureAwait(false);
                using (var reader = new Saas2DataReader(this, responseJson)) {
                    int result = 0;
                    do {
                        if (reader.RecordsAffected != -1) {
                            result += reader.RecordsAffected;
                        }
                    } while (reader.NextResult());
                    return result;
                }
            } catch (Exception) {
                throw;
            }
        }

        public int ExecuteFinalNonQuery()
        {
            Logger.Debug();
            return this.ExecuteFinalNonQueryAsync(CancellationToken.None).GetAwaiter().GetResult();
        }

        protected override async Task<System.Data.Common.DbDataReader> ExecuteDbDataReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)
        {
            Logger.Debug();
            try {
                this.Reader?.Close();
                // Reader execution never appends, so a prepared command also sends only the
                // current row when it has parameters.
                this.PutParameterValues(false);

                var conf = Saas2Connection.Config;

                // Unlike the non-query path, this request also carries the result limits from the
                // config (defaults 10000 rows and 10 MB).
                var json = new ExecuteParameter {
                    CommandId = this.CommandId,
                    Sql = this.m_CommandText.Ordinal,
                    ParameterTypes = this.m_CommandText.CreateParameterTypes(this.Parameters as Saas2ParameterCollection), // ↓の最初の実行時だけ抽出すれば十分
                    ParameterValues = this.m_CommandText.CreateParameterValues(this.ParameterValues),
                    MaxRowCount = conf.MaxResultRowCount,
                    MaxMegaBytes = conf.MaxResultSize
                };
                var conn = this.Connection as Saas2Connection;
                var res = await conn.PostAsyncForSession("Execute", json.toContent(), cancellationToken, false, this.Options, this.OptionalHeaders).ConfigureAwait(false);
                int retryCount = 0;
                while (res.StatusCode == HttpStatusCode.RequestTimeout) { // 既存=InternalCode.CommandTimeoutOutRetry 区別は不可。
                    if (retryCount == 0) { // 2 回目以降は ParameterTypes も ParameterValues も要らないがサーバーの Head は見る。
                        json.Sql = string.Empty;
                        json.ParameterTypes = null;
                        json.ParameterValues.Clear();
                    }
                    res.Dispose();
                    res = await conn.PostAsyncForSession("Execute", json.toContent(), cancellationToken, true, this.Options, this.OptionalHeaders).ConfigureAwait(false);
                    retryCount++;
                }
                await res.ThrowIfServletErrorAsync().ConfigureAwait(false);
                this.ClearParameterValues();

                var responseJson = await res.Content.ReadAsStringAsync().ConfigureAwait(false);
                var reader = new Saas2DataReader(this, responseJson);
                // The reader is kept so that the next execute on this command can close it.
                this.Reader = reader;
                return reader;
            } catch (Exception) {
                throw;
            }
            
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            Logger.Debug();
            // ExecuteReaderAsync on DbCommand calls ExecuteDbDataReaderAsync with
            // CommandBehavior.Default; this call blocks until it completes.
            return this.ExecuteReaderAsync(CancellationToken.None).GetAwaiter().GetResult();
        }

        public override async Task<object> ExecuteScalarAsync(CancellationToken cancellationToken)
        {
            Logger.Debug();
            var reader = await this.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            // Returns the first column of the first row, or null when there are no rows. The
            // reader stays in Reader until the next execute closes it.
            return reader.Read() ? reader.GetValue(0) : null;
        }

        public override object ExecuteScalar()
        {
            Logger.Debug();
            return this.ExecuteScalarAsync(CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// クエリーの実行を前提に使用を推奨します。
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task<string> FetchAsync(CancellationToken cancellationToken)
        {
            Logger.Debug();
            try {
                var conf = Saas2Connection.Config;

                // Only the CommandId and the size limits are sent, so the request refers to the
                // command by its current id; setting CommandText issues a new id.
                var json = new FetchParameter {
                    CommandId = this.CommandId,
                    MaxRowCount = conf.MaxResultRowCount,
                    MaxMegaBytes = conf.MaxResultSize
                };
                var conn = this.Connection as Saas2Connection;
                var res = await conn.PostAsyncForSession("Fetch", json.toContent(), cancellationToken, false, this.Options, this.OptionalHeaders).ConfigureAwait(false);
                int retryCount = 0;
                // Resends the same body unchanged until the status is no longer 408.
                while (res.StatusCode == HttpStatusCode.RequestTimeout) {
                    res.Dispose();
                    res = await conn.PostAsyncForSession("Fetch", json.toContent(), cancellationToken, true, this.Options, this.OptionalHeaders).ConfigureAwait(false);
                    retryCount++;
                }
                await res.ThrowIfServletErrorAsync().ConfigureAwait(false);
                this.ClearParameterValues();

                // Returns the raw response text without parsing it.
                return await res.Content.ReadAsStringAsync().ConfigureAwait(false);
            } catch (Exception) {
                throw;
            }
        }
    }
}
