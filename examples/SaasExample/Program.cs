/*
 * Runs a round trip against PostgreSQL through a servlet URL, taken from the first argument or a
 * local default. It recreates two tables, inserts three rows with one prepared parameterized
 * command, and prints them. It then bulk-selects those rows into a temp text file, bulk-inserts
 * that file into the copy table and prints the copy. Execute and Print each create their own
 * short-lived command on the one open connection. The bulk calls are async but are waited on with
 * GetResult, so each step finishes before the next starts.
 */
namespace SaasExample
{
    using System;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using TORMETO.BaseFramework;
    using TORMETO.SaasClient2;

    /// <summary>
    /// サーブレット経由でテーブルを作り、パラメータ付きで行を追加し、読み戻し、一括コピーで取り出して別のテーブルへ投入します。
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/TormetoServlet6";
            using (var conn = new Saas2Connection($"Url={url};Database=public")) {
                conn.Open();
                Console.WriteLine($"セッション開始: {conn.JSessionId} (PostgreSQL {conn.ServerVersion})");

                // Dropping both tables first lets the program run again on the same database
                // without failing on CREATE.
                Execute(conn, "DROP TABLE IF EXISTS saas_example; DROP TABLE IF EXISTS saas_example_copy");
                Execute(conn, "CREATE TABLE saas_example (id integer PRIMARY KEY, name varchar(40), amount numeric(12,2), created timestamp)");
                // LIKE gives the copy table the same columns as the source, so one column list
                // serves both the bulk select and the bulk insert.
                Execute(conn, "CREATE TABLE saas_example_copy (LIKE saas_example)");

                // 準備したコマンドは行をためて、ExecuteFinalNonQuery でまとめて送ります。
                using (var cmd = (Saas2Command)conn.CreateCommand()) {
                    cmd.CommandText = "INSERT INTO saas_example (id, name, amount, created) VALUES (@id, @name, @amount, @created)";
                    var names = new[] { "id", "name", "amount", "created" };
                    // Parameters are added in the order of names, so index i in the row loop below
                    // sets the value for column i.
                    foreach (var name in names) {
                        var p = cmd.CreateParameter();
                        p.ParameterName = "@" + name;
                        cmd.Parameters.Add(p);
                    }
                    cmd.Prepare();
                    var rows = new object[][] {
                        new object[] { 1, "現金", 1200.50m, new DateTime(2026, 4, 1, 9, 0, 0) },
                        new object[] { 2, "売掛金, \"A社\"", 35000m, new DateTime(2026, 4, 2, 10, 30, 0) },
                        new object[] { 3, null, 0m, DBNull.Value },
                    };
                    foreach (var row in rows) {
                        for (var i = 0; i < names.Length; i++) {
                            cmd.Parameters[i].Value = row[i];
                        }
                        cmd.ExecuteNonQuery();
                    }
                    Console.WriteLine($"追加した行数: {cmd.ExecuteFinalNonQuery()}");
                }

                Print(conn, "saas_example");

                // The backup file names saas_example_copy as its target table, which is where
                // BulkInsertAsync later loads the rows.
                var columns = new[] { "id", "name", "amount", "created" }.Select(n => new DbTableColumn(n)).ToList();
                var bulk = new Saas2BulkCopy(conn);
                var file = new DbBackupFile(Path.Combine(Path.GetTempPath(), "saas_example.txt"), "saas_example_copy", columns);
                // Disposing the reader at the end of this block closes the select before the same
                // connection is used for the bulk insert.
                using (var reader = bulk.BulkSelectAsync("saas_example", columns, CancellationToken.None).GetAwaiter().GetResult()) {
                    Console.WriteLine($"一括コピーで取り出した行数: {file.Write(reader)} ({file.FileName})");
                }
                Console.WriteLine($"一括コピーで投入した行数: {bulk.BulkInsertAsync(file, CancellationToken.None).GetAwaiter().GetResult()}");

                Print(conn, "saas_example_copy");
                conn.Close();
            }
            // Always returns 0; any failure surfaces as an unhandled exception, not as an exit
            // code.
            return 0;
        }

        private static void Execute(Saas2Connection conn, string sql)
        {
            using (var cmd = conn.CreateCommand()) {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        private static void Print(Saas2Connection conn, string table)
        {
            using (var cmd = conn.CreateCommand()) {
                // The table name is interpolated into the SQL and is only passed as one of the two
                // constant names. The @from bound of 1 takes in all three inserted ids.
                cmd.CommandText = $"SELECT id, name, amount, created FROM {table} WHERE id >= @from ORDER BY id";
                var p = cmd.CreateParameter();
                p.ParameterName = "@from";
                p.Value = 1;
                cmd.Parameters.Add(p);
                using (var reader = cmd.ExecuteReader()) {
                    Console.WriteLine($"{table}:");
                    while (reader.Read()) {
                        // Each row prints as its column values joined by " | ", with database
                        // nulls shown as NULL.
                        Console.WriteLine("  " + string.Join(" | ", Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? "NULL" : $"{reader.GetValue(i)}")));
                    }
                }
            }
        }
    }
}
