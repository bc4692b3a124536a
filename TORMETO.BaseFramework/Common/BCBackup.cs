/*
 * Backs up one data area table by table, with every call tied together by a key. BeginBackup
 * obtains the key from BackupWork and FindAllTables lists the area schema's base tables.
 * ExportTable copies each table to a work file and reports its hash and size. GetTableBlock hands
 * that file out in chunks, and CleanupTable and EndBackup delete the file and the work folder.
 * Every call after BeginBackup resolves the database name and file paths through BackupWork from
 * the key.
 */
using System.Collections.Generic;
using System.IO;
using Npgsql;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// データ領域のテーブルのバックアップのビジネスコンポーネントです。テーブルを COPY でファイルに書き出し、少しずつ取り出します。
    /// </summary>
    public class BCBackup
    {
        /// <summary>
        /// バックアップを始めます。
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns>結果 (Key)</returns>
        public BIBackupResult BeginBackup(BEBackupCondition condition)
        {
            // Without a database name in the condition, the current context's data area is backed
            // up.
            return new BIBackupResult { Key = BackupWork.Begin(condition.DatabaseName ?? CallContextAccessor.GetBPContext().DatabaseName) };
        }

        /// <summary>
        /// データベースのテーブルの名前をすべて取得します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>結果 (Tables)</returns>
        public BIBackupResult FindAllTables(string key)
        {
            // The data area's schema has the area's name, so the key's database name is bound to
            // table_schema; views are excluded by the table_type test.
            return new BIBackupResult
            {
                Key = key,
                Tables = CommonDb.Query(false, "SELECT table_name FROM information_schema.tables WHERE table_schema = @p0 AND table_type = 'BASE TABLE' ORDER BY table_name",
                    r => r.GetString(0), BackupWork.GetDatabase(key))
            };
        }

        /// <summary>
        /// テーブルをファイルに書き出します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="tableName">テーブル名</param>
        /// <returns>結果 (DataHash, DataSize)</returns>
        public BIBackupResult ExportTable(string key, string tableName)
        {
            string path = BackupWork.GetTableFile(key, tableName);
            using (NpgsqlConnection connection = new NpgsqlConnection(DbSession.GetConnectionString()))
            {
                connection.Open();
                string database = BackupWork.GetDatabase(key);
                string table = BCDatabaseManager.Quote(database) + "." + BCDatabaseManager.Quote(tableName);
                // The transaction keeps the temporary table alive until the COPY has finished; ON
                // COMMIT DROP removes it at the Commit below.
                NpgsqlTransaction transaction = connection.BeginTransaction();
                if (BackupWork.IsCommonTable(connection, database, tableName))
                {
                    // public にある共通のテーブルは、このデータ領域の行だけを書き出します。
                    using (NpgsqlCommand command = new NpgsqlCommand("CREATE TEMP TABLE backup_rows ON COMMIT DROP AS SELECT * FROM public." + BCDatabaseManager.Quote(tableName) + " WHERE \"DataArea\" = @p0", connection, transaction))
                    {
                        command.Parameters.AddWithValue("p0", database);
                        command.ExecuteNonQuery();
                    }
                    // From here on the COPY reads the filtered temporary table instead of the
                    // schema-qualified table.
                    table = "backup_rows";
                }
                // COPY TO STDOUT streams the rows as text, which is copied in 8192-character
                // chunks into a UTF-8 file written without a byte order mark.
                using (TextReader reader = connection.BeginTextExport("COPY " + table + " TO STDOUT"))
                using (StreamWriter writer = new StreamWriter(path, false, new System.Text.UTF8Encoding(false)))
                {
                    char[] buffer = new char[8192];
                    int count;
                    while ((count = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        writer.Write(buffer, 0, count);
                    }
                }
                transaction.Commit();
            }
            // Hash and size are taken from the finished file, after the writer has been disposed
            // and flushed.
            return new BIBackupResult { Key = key, DataHash = BackupWork.Hash(path), DataSize = new FileInfo(path).Length };
        }

        /// <summary>
        /// 書き出したファイルの一部を取り出します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="tableName">テーブル名</param>
        /// <param name="offset">位置</param>
        /// <param name="size">大きさの上限</param>
        /// <returns>結果 (DataBlock, DataSize は取り出した大きさ)</returns>
        public BIBackupResult GetTableBlock(string key, string tableName, long offset, long size)
        {
            using (FileStream stream = File.OpenRead(BackupWork.GetTableFile(key, tableName)))
            {
                stream.Seek(offset, SeekOrigin.Begin);
                // The buffer is clamped to what remains. For a 10000-byte file with offset 8192
                // and size 4096 it holds 1808 bytes; an offset past the end gives a negative
                // remainder and so an empty block.
                byte[] buffer = new byte[System.Math.Max(0, System.Math.Min(size, stream.Length - offset))];
                int read = stream.Read(buffer, 0, buffer.Length);
                // Read may return fewer bytes than requested, so the block is cut to the count
                // actually read.
                System.Array.Resize(ref buffer, read);
                return new BIBackupResult { Key = key, DataBlock = buffer, DataSize = read };
            }
        }

        /// <summary>
        /// テーブルのファイルを削除します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="tableName">テーブル名</param>
        /// <returns>処理結果</returns>
        public BusinessResult CleanupTable(string key, string tableName)
        {
            File.Delete(BackupWork.GetTableFile(key, tableName));
            return new BusinessResult();
        }

        /// <summary>
        /// バックアップを終えて作業フォルダーを削除します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>処理結果</returns>
        public BusinessResult EndBackup(string key)
        {
            BackupWork.End(key);
            return new BusinessResult();
        }
    }
}
