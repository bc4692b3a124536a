/*
 * Checks Saas2BulkCopy in both directions against a server opened through the shared SaasServlet
 * fixture. BulkSelect reads a table back as a reader whose columns follow the order the caller
 * asks for. BulkInsert loads rows written to a DbBackupFile into a table and returns the row
 * count. Each test creates a non-temporary table with Saas2CommandTests.NewTable, which other
 * connections can see, so the test drops it itself at the end.
 */
namespace TORMETO.Tests.SaasClient2
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using TORMETO.BaseFramework;
    using TORMETO.SaasClient2;
    using Xunit;

    /// <summary>
    /// Bulk copy out (table to reader) and in (backup file to table, gzip) through Saas2BulkCopy.
    /// </summary>
    [Collection("SaasServlet")]
    public class Saas2BulkCopyTests
    {
        private readonly SaasServletFixture m_Servlet;

        /// <summary>
        /// xUnit passes in the fixture of the SaasServlet collection, and the tests only call its
        /// Open.
        /// </summary>
        public Saas2BulkCopyTests(SaasServletFixture servlet)
        {
            this.m_Servlet = servlet;
        }

        [Fact]
        public void BulkSelect_ReadsTheColumnsInTheGivenOrder_WithNullsAndEscapes()
        {
            using (var conn = this.m_Servlet.Open()) {
                var t = Saas2CommandTests.NewTable(conn, "id int, name text", false);
                // The text holds a tab, a backslash and a newline, so the bulk format has to
                // escape and restore each one.
                Saas2CommandTests.Command(conn, $"INSERT INTO {t} VALUES (1, @s), (2, NULL)", "@s", "a\tb\\c\nd").ExecuteNonQuery();
                // The columns are asked for as name and then id, the reverse of the table's order,
                // to show that the reader follows the requested order.
                var columns = new[] { new DbTableColumn("name"), new DbTableColumn("id") };
                using (var reader = new Saas2BulkCopy(conn).BulkSelectAsync(t, columns, CancellationToken.None).GetAwaiter().GetResult()) {
                    Assert.True(reader.Read());
                    // The int column comes back as the string "1", so values from this reader are
                    // compared as text.
                    Assert.Equal(new object[] { "a\tb\\c\nd", "1" }, new[] { reader.GetValue(0), reader.GetValue(1) });
                    Assert.True(reader.Read());
                    Assert.True(reader.IsDBNull(0));
                    Assert.False(reader.Read());
                }
                Saas2CommandTests.Command(conn, $"DROP TABLE {t}").ExecuteNonQuery();
            }
        }

        [Fact]
        public void BulkInsert_LoadsTheBackupFile_AndReturnsTheRowCount()
        {
            using (var conn = this.m_Servlet.Open()) {
                var t = Saas2CommandTests.NewTable(conn, "id int, name text, at timestamp", false);
                // The backup file goes to a fresh temp path and lists the three columns in the
                // table's order.
                var file = new DbBackupFile(Path.GetTempFileName(), t, new[] { "id", "name", "at" }.Select(n => new DbTableColumn(n)));
                var rows = new System.Data.DataTable();
                rows.Columns.Add("id", typeof(int));
                rows.Columns.Add("name", typeof(string));
                rows.Columns.Add("at", typeof(DateTime));
                rows.Rows.Add(1, "x\ty\\z", new DateTime(2026, 1, 2, 3, 4, 5));
                // The second row is null in both name and at, which covers nulls for text and for
                // a timestamp.
                rows.Rows.Add(2, DBNull.Value, DBNull.Value);
                // Write returns the number of rows it wrote, here 2.
                Assert.Equal(2, file.Write(rows.CreateDataReader()));
                try {
                    // The config must allow gzip so that this insert covers the compressed upload.
                    Assert.True(Saas2Connection.Config.AllowGzip);
                    Assert.Equal(2, new Saas2BulkCopy(conn).BulkInsertAsync(file, CancellationToken.None).GetAwaiter().GetResult());
                } finally {
                    // The temp file is deleted in finally whether or not the insert succeeds.
                    File.Delete(file.FileName);
                }
                using (var reader = Saas2CommandTests.Command(conn, $"SELECT name, at FROM {t} ORDER BY id").ExecuteReader()) {
                    Assert.True(reader.Read());
                    Assert.Equal("x\ty\\z", reader.GetString(0));
                    Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), reader.GetDateTime(1));
                    Assert.True(reader.Read());
                    Assert.True(reader.IsDBNull(0));
                }
                Saas2CommandTests.Command(conn, $"DROP TABLE {t}").ExecuteNonQuery();
            }
        }
    }
}
