// Part of the SaasServlet stand-in (stands in for the SaaS servlet "TormetoServlet6").
using System.Collections.Concurrent;
using Npgsql;

namespace SaasServlet
{
    /// <summary>One client session (cookie JSESSIONID): its own PostgreSQL connection and transaction.</summary>
    public sealed class ServletSession : IDisposable
    {
        public ServletSession(NpgsqlConnection connection, int autoEndMinutes)
        {
            Connection = connection;
            AutoEndMinutes = autoEndMinutes;
        }

        public NpgsqlConnection Connection { get; }

        public NpgsqlTransaction Transaction { get; set; }

        /// <summary>The connection runs one statement at a time.</summary>
        public SemaphoreSlim Gate { get; } = new SemaphoreSlim(1, 1);

        /// <summary>Commands by commandid: the running task (answered 408 while it runs) and the rows not yet fetched.</summary>
        public ConcurrentDictionary<string, ServletCommand> Commands { get; } = new ConcurrentDictionary<string, ServletCommand>();

        /// <summary>Minutes without Execute/Fetch after which the session ends; 0 keeps it.</summary>
        public int AutoEndMinutes { get; }

        /// <summary>Last request of any kind (KeepAlive included).</summary>
        public DateTime LastSeen { get; set; } = DateTime.Now;

        /// <summary>Last request other than KeepAlive.</summary>
        public DateTime LastUsed { get; set; } = DateTime.Now;

        public void Dispose()
        {
            Transaction?.Dispose();
            Connection.Dispose();
        }
    }

}
