/*
 * Keeps registered Saas2Connection objects alive on the server by sending a KeepAlive GET with
 * their session cookie once they have been idle long enough. Add stores weak references and starts
 * a one-shot timer on the first registration. Each timer callback copies the list, pings idle open
 * connections, drops entries that were collected or are no longer open, then rearms itself. Add,
 * the callback and ClearAllConnections all lock the list's SyncRoot before touching it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace TORMETO.SaasClient2
{
    /// <summary>
    /// シングルトンで、サーバーに接続するには、一定時間以内にこのクラスを通して通信を行います。
    /// </summary>
    internal class Saas2ConnectionKeepAlive
    {
        private static Saas2ConnectionKeepAlive s_Instance = new Saas2ConnectionKeepAlive();
        private static readonly Logger Logger = Logger.GetInstance();

        /// <summary>
        /// Idle threshold in milliseconds, so a connection used 15 s ago is skipped and one idle
        /// for 25 s is pinged.
        /// </summary>
        private const int Interval = 20 * 1000;
        /// <summary>
        /// Weak references let a registered connection still be garbage collected; such dead
        /// entries are pruned at the end of each callback.
        /// </summary>
        private List<WeakReference> m_Connections = new List<WeakReference>();
        private Timer m_Timer = null;

        private Saas2ConnectionKeepAlive() {}

        /// <summary>
        /// <see cref="Saas2ConnectionKeepAlive"/>のシングルトンのインスタンスを返します。
        /// </summary>
        public static Saas2ConnectionKeepAlive Instance => s_Instance;

        /// <summary>
        /// 接続保持対象となる接続を追加します。
        /// </summary>
        /// <param name="connection">接続保持対象となる接続。</param>
        public void Add(Saas2Connection connection)
        {
            if (connection == null) return;

            lock (((ICollection)m_Connections).SyncRoot) {
                m_Connections.Add(new WeakReference(connection));
                if (m_Timer == null) {
                    m_Timer = new Timer(TimerCallback);
                    // The period is Infinite, so the timer fires once; the callback rearms it in
                    // its finally block, so callbacks never overlap.
                    m_Timer.Change(2000, Timeout.Infinite);
                }
            }
        }

        private void TimerCallback(object state)
        {
            try
            {
                WeakReference[] connections;
                lock (((ICollection)m_Connections).SyncRoot)
                {
                    // Copying under the lock lets the slow HTTP calls run without blocking Add.
                    connections = m_Connections.ToArray();
                }

                foreach (WeakReference r in connections)
                {
                    Saas2Connection connection = r.Target as Saas2Connection;
                    if (connection == null || connection.State != System.Data.ConnectionState.Open)
                    {
                        continue;
                    }

                    Saas2ConnectionStringBuilder cb = new Saas2ConnectionStringBuilder(connection.ConnectionString);
                    // Without a URL or session id no KeepAlive request can be built, so the
                    // connection is left alone.
                    if (string.IsNullOrEmpty(cb?.Url) || string.IsNullOrEmpty(connection.JSessionId))
                    {
                        continue;
                    }

                    TimeSpan ts = DateTime.Now - connection.LastExchangedTime;
                    if (ts.TotalMilliseconds < Interval)
                    {
                        continue;
                    }

                    try
                    {
                        Uri uri = cb.Url.CombineUri("KeepAlive");
                        var client = Saas2Connection.GetHttpClient(uri, 100000);
                        var req = new HttpRequestMessage(HttpMethod.Get, uri);
                        // With both values present the header reads
                        // JSESSIONID=<id>;AWSALB=<value>, which keeps the load balancer's affinity
                        // cookie.
                        string cookie = "JSESSIONID=" + connection.JSessionId;
                        if (!string.IsNullOrEmpty(connection.AwsAlb))
                        {
                            cookie += ";AWSALB=" + connection.AwsAlb;
                        }
                        req.Headers.Set("Cookie", cookie);
                        var task = client
                            .SendAsync(req)
                            .ConfigureAwait(false);
                        // Any response, whatever its status, counts as an exchange, and AwsAlb is
                        // overwritten by the response cookie, becoming null if the response has
                        // none.
                        using (var result = task.GetAwaiter().GetResult()) {
                            connection.LastExchangedTime = DateTime.Now;
                            connection.AwsAlb = result.Headers.GetCookie("AWSALB")?.Value;
                        }
                    }
                    catch (HttpRequestException)
                    {
                    }
                    catch (TaskCanceledException)
                    {
                    }
                    catch (Saas2Exception)
                    {
                    }
                    
                }

                lock (((ICollection)m_Connections).SyncRoot)
                {
                    // Any entry whose connection is gone or not Open is removed, including one
                    // added before it was opened.
                    m_Connections.RemoveAll(r =>
                    {
                        Saas2Connection c = r.Target as Saas2Connection;
                        if (c?.State == System.Data.ConnectionState.Open)
                        {
                            return false;
                        }
                        return true;
                    });
                }
            }
            finally
            {
                // Rearming in finally keeps the polling going even if the loop throws.
                m_Timer.Change(2000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// 監視対象となっている接続をすべて切断します。
        /// </summary>
        public void ClearAllConnections()
        {
            lock (((ICollection)m_Connections).SyncRoot)
            {
                // Iterating a copy allows Remove inside the loop; the entry is removed before
                // Close, so a failing Close still drops it.
                foreach (WeakReference r in m_Connections.ToArray())
                {
                    var connection = r.Target as Saas2Connection;
                    if (connection == null || connection.State != System.Data.ConnectionState.Open)
                    {
                        continue;
                    }
                    try
                    {
                        m_Connections.Remove(r);
                        connection.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        
    }
}
