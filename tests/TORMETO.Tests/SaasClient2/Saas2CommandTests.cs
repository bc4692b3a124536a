/*
 * Checks Saas2Command against a server opened through the shared SaasServlet fixture. The tests
 * cover non-query counts, reader value conversion and paging, scalars, buffered prepared commands,
 * transactions, long-running commands with cancel, database errors and keep-alive. Command and
 * NewTable are helpers that Saas2BulkCopyTests also uses. Expected counts come from
 * Saas2Connection.Config values such as MaxResultRowCount, MaxPrepareRowCount and MaxPrepareSize,
 * so they follow the configured limits rather than fixed numbers.
 */
namespace TORMETO.Tests.SaasClient2
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using TORMETO.SaasClient2;
    using Xunit;

    /// <summary>
    /// The command jobs through Saas2Command against the SaasServlet stand-in and PostgreSQL.
    /// </summary>
    [Collection("SaasServlet")]
    public class Saas2CommandTests
    {
        private readonly SaasServletFixture m_Servlet;

        public Saas2CommandTests(SaasServletFixture servlet)
        {
            this.m_Servlet = servlet;
        }

        /// <summary>
        /// Takes parameters as alternating names and values, and an odd count throws at
        /// nameValues[i + 1]; names are passed exactly as given, with or without @.
        /// </summary>
        internal static Saas2Command Command(Saas2Connection conn, string sql, params object[] nameValues)
        {
            var cmd = (Saas2Command)conn.CreateCommand();
            cmd.CommandText = sql;
            for (var i = 0; i < nameValues.Length; i += 2) {
                var p = cmd.CreateParameter();
                p.ParameterName = (string)nameValues[i];
                p.Value = nameValues[i + 1];
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        /// <summary>
        /// A new table; a temporary one (dropped with the session) unless other connections must see it.
        /// </summary>
        internal static string NewTable(Saas2Connection conn, string columns, bool temporary = true)
        {
            // Twelve hex digits of a new GUID give each call its own table name.
            var table = "saas_t_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // TEMP makes the table go away with the session; with temporary set to false the
            // caller has to drop it.
            Command(conn, $"CREATE {(temporary ? "TEMP" : "")} TABLE {table} ({columns})").ExecuteNonQuery();
            return table;
        }

        [Fact]
        public void NonQuery_WithParameters_SumsAffectedRowsOverStatements()
        {
            using (var conn = this.m_Servlet.Open()) {
                var t = NewTable(conn, "id int, name text");
                // The value holds a quote, a semicolon and a comment marker; sent as a parameter
                // it is stored as plain text, so exactly one row is affected.
                Assert.Equal(1, Command(conn, $"INSERT INTO {t} VALUES (@id, @name)", "@id", 1, "@name", "a'b; -- c").ExecuteNonQuery());
                // There are two statements: the insert affects 1 row and the update matches ids 1
                // and 2, so the sum is 3. The parameter names here have no @.
                Assert.Equal(3, Command(conn, $"INSERT INTO {t} VALUES (2, 'x'); UPDATE {t} SET name = @n WHERE id <= @max", "n", "y", "max", 2).ExecuteNonQuery());
            }
        }

        [Fact]
        public void Reader_ConvertsValues_AndFetchesPagesBeyondMaxResultRowCount()
        {
            using (var conn = this.m_Servlet.Open()) {
                // There is one column per type: smallint, bigint, numeric, boolean, text with
                // quotes, a comma and a newline, null, timestamp and bytea.
                var cmd = Command(conn, "SELECT 1::smallint, 2::bigint, 1.5::numeric, true, 'a,\"b\"' || E'\\n', NULL::text, '2026-04-01 09:30:00'::timestamp, '\\x0aff'::bytea");
                using (var reader = cmd.ExecuteReader()) {
                    Assert.True(reader.Read());
                    Assert.Equal(new object[] { (short)1, 2L, 1.5m, true, "a,\"b\"\n", DBNull.Value, new DateTime(2026, 4, 1, 9, 30, 0), new byte[] { 0x0a, 0xff } },
                        Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToArray());
                    Assert.False(reader.Read());
                }

                // This is five rows more than one result page holds, so the reader has to fetch a
                // further page.
                var rows = Saas2Connection.Config.MaxResultRowCount + 5;
                using (var reader = Command(conn, "SELECT g FROM generate_series(1, @n) g", "@n", rows).ExecuteReader()) {
                    var count = 0;
                    while (reader.Read()) {
                        // Values must come back as 1, 2, 3 and so on, with none skipped or
                        // repeated across the page boundary.
                        Assert.Equal(++count, reader.GetInt32(0));
                    }
                    Assert.Equal(rows, count);
                }
            }
        }

        [Fact]
        public void Reader_ReadsFractionalNumbersAlikeUnderAnyCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as the decimal separator, so parsing that depended on the current
            // culture would misread 1.5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try {
                using (var conn = this.m_Servlet.Open())
                using (var reader = Command(conn, "SELECT 1.5::numeric, 2.25::float8, 0.5::real").ExecuteReader()) {
                    Assert.True(reader.Read());
                    Assert.Equal(new object[] { 1.5m, 2.25d, 0.5f }, Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToArray());
                }
            } finally {
                // The culture is restored in finally so that later tests on this thread keep their
                // own culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Scalar_ReturnsFirstColumnOfFirstRow_OrNull()
        {
            using (var conn = this.m_Servlet.Open()) {
                // Only the first column of the first row is returned, and the second column is
                // ignored.
                Assert.Equal("xy", Command(conn, "SELECT @a || @b, 2", "@a", "x", "@b", "y").ExecuteScalar());
                // A query with no rows gives null, not DBNull.Value.
                Assert.Null(Command(conn, "SELECT 1 WHERE false").ExecuteScalar());
            }
        }

        [Fact]
        public void Prepared_BuffersRowsUpToMaxPrepareRowCount_AndFinalFlushesTheRest()
        {
            using (var conn = this.m_Servlet.Open()) {
                var t = NewTable(conn, "id int");
                var cmd = Command(conn, $"INSERT INTO {t} VALUES (@id)", "@id", 0);
                cmd.Prepare();
                var limit = Saas2Connection.Config.MaxPrepareRowCount;
                // Runs limit + 1 inserts, each with the next id. With a limit of 100, calls 1 to
                // 99 are buffered and return 0, call 100 sends all 100 and returns 100, and call
                // 101 is buffered again.
                var results = Enumerable.Range(1, limit + 1).Select(i => { cmd.Parameters[0].Value = i; return cmd.ExecuteNonQuery(); }).ToList();
                Assert.All(results.Take(limit - 1), r => Assert.Equal(0, r));
                Assert.Equal(limit, results[limit - 1]);
                Assert.Equal(0, results[limit]);
                // ExecuteFinalNonQuery sends the one buffered row; a second call finds the buffer
                // empty and returns 0.
                Assert.Equal(1, cmd.ExecuteFinalNonQuery());
                Assert.Equal(0, cmd.ExecuteFinalNonQuery());
                // count(*) is bigint in PostgreSQL, so the expected value is a long.
                Assert.Equal((long)limit + 1, Command(conn, $"SELECT count(*) FROM {t}").ExecuteScalar());
            }
        }

        [Fact]
        public void Prepared_SendsWhenBufferedBytesReachMaxPrepareSize_AndWithoutParametersAtOnce()
        {
            using (var conn = this.m_Servlet.Open()) {
                var t = NewTable(conn, "s text");
                // Each value is half of MaxPrepareSize MiB of single-byte characters, so two
                // buffered rows reach the limit.
                var cmd = Command(conn, $"INSERT INTO {t} VALUES (@s)", "@s", new string('x', Saas2Connection.Config.MaxPrepareSize * 1024 * 1024 / 2));
                cmd.Prepare();
                // The first row stays under the limit and is held; the second reaches it, so both
                // are sent and the call returns 2.
                Assert.Equal(0, cmd.ExecuteNonQuery());
                Assert.Equal(2, cmd.ExecuteNonQuery());

                // A prepared command without parameters has no row to buffer and is sent at once.
                var delete = Command(conn, $"DELETE FROM {t}");
                delete.Prepare();
                Assert.True(delete.Prepared);
                Assert.Equal(2, delete.ExecuteNonQuery());
            }
        }

        [Fact]
        public void Prepare_LeavesMultiStatementTextUnprepared_IgnoringSemicolonsInLiteralsAndComments()
        {
            // The semicolons inside the string literal, the block comment and the line comment do
            // not count, and the last one only ends the statement, so the text stays one
            // statement.
            var cmd = new Saas2Command { CommandText = "SELECT ';' /* ; */ -- ;\n;" };
            cmd.Prepare();
            Assert.True(cmd.Prepared);
            cmd.CommandText = "SELECT 1; SELECT 2";
            cmd.Prepare();
            Assert.False(cmd.Prepared);
        }

        [Fact]
        public void Transaction_RollbackDiscards_CommitKeeps()
        {
            using (var conn = this.m_Servlet.Open()) {
                var t = NewTable(conn, "id int");
                using (var tx = conn.BeginTransaction()) {
                    Command(conn, $"INSERT INTO {t} VALUES (1)").ExecuteNonQuery();
                    tx.Rollback();
                }
                using (var tx = conn.BeginTransaction()) {
                    Command(conn, $"INSERT INTO {t} VALUES (2)").ExecuteNonQuery();
                    tx.Commit();
                }
                // Only the committed row 2 remains; sum over int is bigint in PostgreSQL, and the
                // cast makes the scalar an int.
                Assert.Equal(2, Command(conn, $"SELECT sum(id)::int FROM {t}").ExecuteScalar());
            }
        }

        [Fact]
        public void LongCommand_IsRepostedOn408_UntilItsResultArrives_AndCancelStopsIt()
        {
            using (var conn = this.m_Servlet.Open()) {
                // The stand-in answers 408 after 500 ms, so this result comes after two re-posts.
                Assert.Equal(7, Command(conn, "SELECT 7 FROM pg_sleep(1.2)").ExecuteScalar());

                // The 30-second sleep would outlast the test, so only Cancel can end it in time.
                var cmd = Command(conn, "SELECT pg_sleep(30)");
                // The command runs on another thread so that this thread can call Cancel while
                // ExecuteNonQuery is still waiting.
                var task = Task.Run(() => cmd.ExecuteNonQuery());
                Thread.Sleep(1000);
                cmd.Cancel();
                var ex = Assert.Throws<Saas2Exception>(() => task.GetAwaiter().GetResult());
                // The cancellation is reported through the X-TORMETO-SqlState response header of
                // the exception.
                Assert.Contains(ex.ResponseHeaders, h => h.Key == "X-TORMETO-SqlState" && h.Value == "57014");
            }
        }

        [Fact]
        public void DatabaseError_RaisesSaas2ExceptionWithTheDatabaseMessage()
        {
            using (var conn = this.m_Servlet.Open()) {
                // The database's own message, which names the table, is kept in
                // DbExceptionMessage, and the HTTP status is 500.
                var ex = Assert.Throws<Saas2Exception>(() => Command(conn, "SELECT * FROM saas_no_such_table").ExecuteNonQuery());
                Assert.Contains("saas_no_such_table", ex.DbExceptionMessage);
                Assert.Equal(System.Net.HttpStatusCode.InternalServerError, ex.StatusCode);
            }
        }

        [Fact]
        public void KeepAlive_PingsIdleOpenConnections()
        {
            using (var conn = this.m_Servlet.Open()) {
                // Backdates the last exchange by 30 seconds so that the connection looks idle to
                // the keep-alive.
                var idleSince = DateTime.Now.AddSeconds(-30);
                conn.LastExchangedTime = idleSince;
                // Polls for at most 50 × 100 ms = 5 seconds until the keep-alive changes
                // LastExchangedTime.
                for (var i = 0; i < 50 && conn.LastExchangedTime == idleSince; i++) {
                    Thread.Sleep(100);
                }
                Assert.NotEqual(idleSince, conn.LastExchangedTime);
                // The connection must still answer a query after the ping.
                Assert.Equal(1, Command(conn, "SELECT 1").ExecuteScalar());
            }
        }
    }
}
