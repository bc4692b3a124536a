/*
 * Shared setup for the framework tests, which talk to a local PostgreSQL directly through Npgsql.
 * EnsureSchema runs the common schema script and creates a fw_item table in the fwtest schema, at
 * most once per process, behind a lock and a flag. Scalar and Execute open a new connection for
 * every call and bind their values as @p0, @p1 and so on, in argument order.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Npgsql;

namespace TORMETO.Tests.Framework
{
    /// <summary>
    /// Framework tests' database: applies the common schema (00_common.sql) and the test tables once,
    /// in PostgreSQL on 127.0.0.1 (the framework's default connection string).
    /// </summary>
    internal static class FrameworkDatabase
    {
        internal const string ConnectionString = "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres;Database=postgres";
        internal const string Area = "fwtest";
        private static readonly object s_Lock = new object();
        private static bool s_Ready;

        internal static void EnsureSchema()
        {
            lock (s_Lock)
            {
                // s_Ready is set only after Execute returns, so a failed setup is retried by the
                // next caller instead of being remembered as done.
                if (s_Ready)
                {
                    return;
                }
                string dir = RepositoryRoot();
                string common = File.ReadAllText(Path.Combine(dir, "TORMETO.Acc.DataAccess", "Schema", "00_common.sql"));
                // Unqualified names in the common script resolve through this search_path, fwtest
                // first and public second. The setting lasts only for this connection, which is
                // closed when Execute returns.
                Execute("CREATE SCHEMA IF NOT EXISTS " + Area + "; SET search_path TO " + Area + ", public; " + common +
                        "CREATE TABLE IF NOT EXISTS " + Area + ".fw_item (name varchar PRIMARY KEY);");
                s_Ready = true;
            }
        }

        private static string RepositoryRoot([CallerFilePath] string source = "")
        {
            // CallerFilePath fills source with this file's path at compile time, so going up three
            // directories from tests/TORMETO.Tests/Framework gives the repository root; the source
            // tree must therefore exist where the tests run.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..", ".."));
        }

        internal static object Scalar(string sql, params object[] values)
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        // Value i becomes parameter pi, so the first value matches @p0 in the SQL,
                        // the second @p1, and so on.
                        command.Parameters.AddWithValue("p" + i, values[i]);
                    }
                    return command.ExecuteScalar();
                }
            }
        }

        internal static void Execute(string sql, params object[] values)
        {
            // Reuses Scalar and discards the single value it returns.
            Scalar(sql, values);
        }
    }
}
