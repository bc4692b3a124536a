// Part of the SaasServlet stand-in (stands in for the SaaS servlet "TormetoServlet6").
using Npgsql;

namespace SaasServlet
{
    /// <summary>A command keyed by the client's commandid.</summary>
    public sealed class ServletCommand
    {
        public Task<List<ServletResult>> Task { get; set; }

        /// <summary>The statement running now (for Cancel).</summary>
        public NpgsqlCommand Current { get; set; }
    }
}
