/*
 * Keeps one servlet session per connection over HTTP. OpenAsync posts to OpenSession and stores
 * the returned JSESSIONID and AWSALB cookies. Every later call (transactions, Cancel,
 * CloseSession, and command requests) goes through PostAsyncForSession, which adds those cookies
 * and a per-connection X-TORMETO-Order number by hand. HttpClient instances are shared across all
 * connections in a static dictionary. An opened connection is handed to Saas2ConnectionKeepAlive,
 * and process exit clears that registry. Open must come first, because PostAsyncForSession throws
 * while the state is not Open.
 */
namespace TORMETO.SaasClient2
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;
    using System.Net;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// サーブレットのセッションを表す接続です。Open でセッションを開始し (Cookie JSESSIONID)、
    /// コマンドはそのセッションに対して {Url}/Execute などへ POST されます。
    /// </summary>
    [DesignerCategory("Code")]
    public class Saas2Connection : DbConnection
    {
        private static readonly Logger Logger = Logger.GetInstance();
        /// <summary>
        /// Shared by every connection and guarded by locking the dictionary itself; the key is
        /// scheme, host and port plus the timeout, so one server with two timeouts gets two
        /// clients.
        /// </summary>
        private static readonly Dictionary<string, HttpClient> s_HttpClients = new Dictionary<string, HttpClient>();
        /// <summary>
        /// Filled on the first read of Config and reused after that.
        /// </summary>
        private static Saas2Config s_Config;

        /// <summary>
        /// Commands made by CreateDbCommand, so Close can close their readers; every access locks
        /// this list.
        /// </summary>
        private readonly List<Saas2Command> m_Commands = new List<Saas2Command>();
        private ConnectionState m_State = ConnectionState.Closed;
        /// <summary>
        /// Taken from the X-TORMETO-ServerVersion header of the OpenSession response; it stays null
        /// until Open succeeds.
        /// </summary>
        private string m_ServerVersion;
        /// <summary>
        /// Raised with Interlocked before each session request, so the first request sends 1; Open
        /// does not reset it, so a reopened connection keeps counting.
        /// </summary>
        private long m_Order;

        /// <summary>
        /// Runs once, before the type is first used, so the exit handler is registered only once
        /// per AppDomain however many connections are created.
        /// </summary>
        static Saas2Connection()
        {
            // 終了時に開いているセッションを閉じます。
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Saas2ConnectionKeepAlive.Instance.ClearAllConnections();
        }

        public Saas2Connection()
        {
        }

        public Saas2Connection(string connectionString)
        {
            // Nothing is checked here; a missing Url is only reported by Open.
            this.ConnectionString = connectionString;
        }

        /// <summary>
        /// プロファイルの "SaasClient2" セクションの設定を取得します。
        /// </summary>
        public static Saas2Config Config => s_Config ?? (s_Config = Saas2Config.Load());

        public override string ConnectionString { get; set; }

        /// <summary>
        /// Re-parses the connection string on every read, so a changed ConnectionString shows at
        /// once.
        /// </summary>
        public override string Database => new Saas2ConnectionStringBuilder(this.ConnectionString).Database;

        public override string DataSource => new Saas2ConnectionStringBuilder(this.ConnectionString).Url;

        public override string ServerVersion => this.m_ServerVersion;

        public override ConnectionState State => this.m_State;

        /// <summary>
        /// サーブレットのセッション ID を取得します。
        /// </summary>
        public string JSessionId { get; private set; }

        /// <summary>
        /// ロードバランサーのスティッキーセッション用 Cookie の値を取得または設定します。
        /// </summary>
        public string AwsAlb { get; set; }

        /// <summary>
        /// サーブレットと最後に通信した日時を取得または設定します。
        /// </summary>
        public DateTime LastExchangedTime { get; set; }

        /// <summary>
        /// URL のサーバーへの HttpClient を返します。同じサーバーとタイムアウトのインスタンスは使い回します。
        /// 通信エラーと 502 の再試行 (<see cref="HttpRetryHandler"/>)、停止準備中の再試行 (<see cref="HttpPrepareScaleInRetryHandler"/>) を行います。
        /// </summary>
        /// <param name="uri">要求先</param>
        /// <param name="timeoutMs">1 回の要求のタイムアウト (ミリ秒)。-1 は無制限です。</param>
        public static HttpClient GetHttpClient(Uri uri, int timeoutMs)
        {
            var key = uri.GetLeftPart(UriPartial.Authority) + "|" + timeoutMs;
            lock (s_HttpClients) {
                HttpClient client;
                if (!s_HttpClients.TryGetValue(key, out client)) {
                    // These ServicePointManager settings apply to the whole process and are
                    // written again whenever a new client is built; the connection limit is raised
                    // to at least 10 and never lowered.
                    ServicePointManager.DnsRefreshTimeout = Config.DnsRefreshTimeout;
                    ServicePointManager.MaxServicePointIdleTime = Config.ServicePointMaxIdleTime;
                    ServicePointManager.DefaultConnectionLimit = Math.Max(ServicePointManager.DefaultConnectionLimit, 10);
                    // Automatic cookies are off because a client is shared by many sessions; a
                    // shared cookie container would mix their JSESSIONID values, so the Cookie
                    // header is set per request instead.
                    var handler = new HttpPrepareScaleInRetryHandler(new HttpClientHandler { UseCookies = false }) {
                        // A negative timeout means no limit, and any other value is applied per
                        // request inside the retry handler.
                        Timeout = timeoutMs < 0 ? System.Threading.Timeout.InfiniteTimeSpan : TimeSpan.FromMilliseconds(timeoutMs)
                    };
                    // The client's own timeout is disabled so that only the handler's per-request
                    // timeout applies.
                    client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
                    s_HttpClients[key] = client;
                }
                return client;
            }
        }

        public override void Open()
        {
            // OpenAsync uses ConfigureAwait(false) on each await, so blocking here does not need
            // the caller's synchronization context to resume.
            this.OpenAsync(CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// {Url}/OpenSession でセッションを開始します。
        /// </summary>
        public override async Task OpenAsync(CancellationToken cancellationToken)
        {
            Logger.Debug();
            // Only an already-open connection is rejected; after Close the state is Closed again
            // and Open starts a new session.
            if (this.m_State == ConnectionState.Open) {
                throw new InvalidOperationException("接続は既に開いています。");
            }
            var cb = new Saas2ConnectionStringBuilder(this.ConnectionString);
            if (string.IsNullOrEmpty(cb.Url)) {
                throw new Saas2Exception("接続文字列に Url が設定されていません。");
            }
            // CombineUri joins with exactly one slash, so "…/TormetoServlet6/" and
            // "…/TormetoServlet6" both give "…/TormetoServlet6/OpenSession".
            var uri = cb.Url.CombineUri("OpenSession");
            var content = new StringContent(string.Empty);
            content.Headers.Set("X-TORMETO-CertToken", cb.CertToken);
            content.Headers.Set("X-TORMETO-CertInnerAddress", cb.CertInnerAddress);
            content.Headers.Set("X-TORMETO-Schema", cb.Database);
            content.Headers.Set("X-TORMETO-AutoEndSession", $"{Config.SessionTimeoutForCurrentAppDomain}");
            // Uses the same fixed 100000 ms timeout as PostAsyncForSession, so both share one
            // HttpClient per server.
            using (var res = await GetHttpClient(uri, 100000).PostAsync(uri, content, cancellationToken).ConfigureAwait(false)) {
                await res.ThrowIfServletErrorAsync().ConfigureAwait(false);
                // If the cookie is missing the method throws here, so the state stays Closed and
                // nothing is registered for keep-alive.
                this.JSessionId = res.Headers.GetCookie("JSESSIONID")?.Value;
                if (string.IsNullOrEmpty(this.JSessionId)) {
                    throw new Saas2Exception("サーブレットがセッション ID を返しませんでした。");
                }
                // When no AWSALB cookie comes back, AwsAlb is null and later requests send only
                // JSESSIONID.
                this.AwsAlb = res.Headers.GetCookie("AWSALB")?.Value;
                this.m_ServerVersion = res.Headers.Get("X-TORMETO-ServerVersion");
            }
            this.LastExchangedTime = DateTime.Now;
            // The state must be Open before the keep-alive registration and the event, because
            // handlers may call PostAsyncForSession, which checks it.
            this.m_State = ConnectionState.Open;
            Saas2ConnectionKeepAlive.Instance.Add(this);
            this.OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        /// <summary>
        /// {Url}/CloseSession でセッションを終了します。セッションの未確定のトランザクションは取り消されます。
        /// </summary>
        public override void Close()
        {
            Logger.Debug();
            // Closing a closed or never-opened connection does nothing, so a Dispose after Close
            // sends no second CloseSession.
            if (this.m_State != ConnectionState.Open) {
                return;
            }
            try {
                lock (this.m_Commands) {
                    // Closing a reader only marks it closed; no request is sent for it.
                    this.m_Commands.ForEach(c => c.Reader?.Close());
                }
                // If CloseSession fails, the finally block still clears the session ID and marks
                // the connection Closed before the exception propagates.
                this.PostSessionAction("CloseSession", null);
            } finally {
                this.JSessionId = null;
                this.m_State = ConnectionState.Closed;
                this.OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
            }
        }

        public override void ChangeDatabase(string databaseName)
        {
            // Always throws; the schema is fixed when the session opens, by the X-TORMETO-Schema
            // header.
            throw new NotSupportedException("スキーマは接続文字列の Database で指定します。");
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            Logger.Debug();
            // The servlet is asked first, so a servlet error throws here and no transaction object
            // is created.
            this.PostSessionAction("BeginTransaction", new Dictionary<string, string> { { "X-TORMETO-IsolationLevel", $"{isolationLevel}" } });
            return new Saas2Transaction(this, isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            // Registered so Close can close the command's reader; RemoveCommand takes it out
            // again.
            var command = new Saas2Command { Connection = this };
            lock (this.m_Commands) {
                this.m_Commands.Add(command);
            }
            return command;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                this.Close();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 実行中のコマンドを取り消すようサーブレットに要求します。
        /// </summary>
        public void Cancel(string commandId)
        {
            Logger.Debug();
            // Goes through the same session cookies as the command being cancelled, and the
            // response is checked for a servlet error.
            using (var res = this.PostAsyncForSession("Cancel", new CancelParameter { CommandId = commandId }.toContent(), CancellationToken.None, false, null, null).GetAwaiter().GetResult()) {
                res.ThrowIfServletErrorAsync().GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// 破棄されたコマンドを接続の管理から外します。
        /// </summary>
        public void RemoveCommand(Saas2Command command)
        {
            lock (this.m_Commands) {
                this.m_Commands.Remove(command);
            }
        }

        /// <summary>
        /// 本文を持たないセッションの操作 (BeginTransaction、Commit、Rollback、CloseSession) を要求します。
        /// </summary>
        internal void PostSessionAction(string action, IDictionary<string, string> headers)
        {
            // An empty StringContent is still needed because X-TORMETO-Order is set on the content
            // headers.
            using (var res = this.PostAsyncForSession(action, new StringContent(string.Empty), CancellationToken.None, false, null, headers).GetAwaiter().GetResult()) {
                res.ThrowIfServletErrorAsync().GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// セッションの Cookie を付けて {Url}/{action} に POST します。
        /// 本文には接続ごとの通し番号 X-TORMETO-Order を、再送 (isRetry) には X-TORMETO-Retry: 1 を付けます。
        /// </summary>
        public async Task<HttpResponseMessage> PostAsyncForSession(string action, HttpContent body, CancellationToken cancellationToken, bool isRetry, ServletOptions options, IDictionary<string, string> optionalHeaders)
        {
            if (this.m_State != ConnectionState.Open) {
                throw new InvalidOperationException("接続が開いていません。");
            }
            // The URL is parsed from the connection string on each call, so all actions go to
            // "{Url}/{action}".
            var uri = new Saas2ConnectionStringBuilder(this.ConnectionString).Url.CombineUri(action);
            var request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = body };
            // Built by hand because automatic cookies are off; for example, JSESSIONID "abc" and
            // AWSALB "xyz" give "JSESSIONID=abc;AWSALB=xyz".
            var cookie = "JSESSIONID=" + this.JSessionId;
            if (!string.IsNullOrEmpty(this.AwsAlb)) {
                cookie += ";AWSALB=" + this.AwsAlb;
            }
            request.Headers.Set("Cookie", cookie);
            // Optional headers are set after Cookie, so one with the same name replaces it.
            foreach (var header in optionalHeaders ?? new Dictionary<string, string>()) {
                request.Headers.Set(header.Key, header.Value);
            }
            // The number is taken before sending, so a request that fails still uses up its number
            // and the next one skips it.
            body.Headers.Set("X-TORMETO-Order", $"{Interlocked.Increment(ref this.m_Order)}");
            if (isRetry) {
                body.Headers.Set("X-TORMETO-Retry", "1");
            }
            // The response is not disposed here; each caller wraps it in using and checks it for
            // servlet errors.
            var res = await GetHttpClient(uri, 100000).SendAsync(request, cancellationToken).ConfigureAwait(false);
            this.LastExchangedTime = DateTime.Now;
            // Updated only when the server sends a new AWSALB; otherwise the previous value is
            // kept.
            var awsAlb = res.Headers.GetCookie("AWSALB");
            if (awsAlb != null) {
                this.AwsAlb = awsAlb.Value;
            }
            return res;
        }
    }
}
