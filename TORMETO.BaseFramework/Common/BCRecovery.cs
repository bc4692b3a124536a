/*
 * Restores tables of a data area from per-table files kept in a work folder managed by BackupWork.
 * BeginRecovery returns the key, and each table then arrives as blocks through AppendTableBlock
 * before ImportTable. CleanupTable and EndRecovery remove the files afterward. ImportTable checks
 * the file's SHA-256 against the given hash before touching any table. It then replaces either a
 * whole table in the data area's schema or only this area's rows of a shared public table.
 */
using System.IO;
using Npgsql;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// データ領域のテーブルの復元のビジネスコンポーネントです。BCBackup が書き出したデータを少しずつ受け取り、COPY で読み込みます。
    /// </summary>
    public class BCRecovery
    {
        private const string ErrCode = "CMRCV";

        /// <summary>
        /// 復元を始めます。
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns>結果 (Key)</returns>
        public BIBackupResult BeginRecovery(BEBackupCondition condition)
        {
            // The key names the work folder, which also stores the database name later used as the
            // schema of restored tables. A null name falls back to the context's database.
            return new BIBackupResult { Key = BackupWork.Begin(condition.DatabaseName ?? CallContextAccessor.GetBPContext().DatabaseName) };
        }

        /// <summary>
        /// テーブルのデータの一部を受け取ります。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="tableName">テーブル名</param>
        /// <param name="dataBlock">データ</param>
        /// <returns>結果</returns>
        public BIBackupResult AppendTableBlock(string key, string tableName, byte[] dataBlock)
        {
            // Blocks are appended in arrival order, so the hash only matches when they come in
            // their original order.
            using (FileStream stream = new FileStream(BackupWork.GetTableFile(key, tableName), FileMode.Append))
            {
                stream.Write(dataBlock, 0, dataBlock.Length);
            }
            return new BIBackupResult { Key = key, DataSize = dataBlock.Length };
        }

        /// <summary>
        /// 受け取ったデータのハッシュを確かめ、テーブルの行を入れ替えます。ハッシュが違えばエラーです。
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="tableName">テーブル名</param>
        /// <param name="dataHash">バックアップしたときのハッシュ</param>
        /// <returns>処理結果</returns>
        public BusinessResult ImportTable(string key, string tableName, string dataHash)
        {
            BusinessResult result = new BusinessResult();
            string path = BackupWork.GetTableFile(key, tableName);
            if (!File.Exists(path))
            {
                // 空のテーブルのデータは 1 つも届かないので、空のデータにします。
                File.WriteAllBytes(path, new byte[0]);
            }
            // On a mismatch it returns error CMRCV030313 without touching the database.
            if (BackupWork.Hash(path) != dataHash)
            {
                result.SetErrorInfo(ErrCode + "030" + "313", "復元するデータ[" + tableName + "]が壊れています。");
                return result;
            }
            string database = BackupWork.GetDatabase(key);
            // The database name serves as the schema, e.g. database area1 and table Items name
            // area1.Items, with each part quoted.
            string table = BCDatabaseManager.Quote(database) + "." + BCDatabaseManager.Quote(tableName);
            BPContext context = CallContextAccessor.GetBPContext();
            NpgsqlConnection connection = context.Connection;
            if (BackupWork.IsCommonTable(connection, database, tableName))
            {
                // public にある共通のテーブルは、このデータ領域の行だけを入れ替えます (ID は払い出し直し、データ領域名はこの領域にします)。
                string common = "public." + BCDatabaseManager.Quote(tableName);
                // The rows pass through a temporary table shaped like the shared table, so the
                // COPY data can be rewritten before it reaches the shared table.
                Execute(context, "CREATE TEMP TABLE recovery_rows (LIKE " + common + ")");
                Import(connection, "recovery_rows", path);
                // This area's old rows are removed first. The restored rows then get this area's
                // name and fresh Ids from the Id column's sequence, so they do not clash with Ids
                // of other areas' rows.
                Execute(context, "DELETE FROM " + common + " WHERE \"DataArea\" = @p0", database);
                Execute(context, "UPDATE recovery_rows SET \"DataArea\" = @p0, \"Id\" = nextval(pg_get_serial_sequence(@p1, 'Id'))", database, common);
                Execute(context, "INSERT INTO " + common + " SELECT * FROM recovery_rows; DROP TABLE recovery_rows");
                return result;
            }
            // Tables that are not shared are emptied completely and then loaded with COPY.
            Execute(context, "DELETE FROM " + table);
            Import(connection, table, path);
            return result;
        }

        private static void Execute(BPContext context, string sql, params object[] values)
        {
            using (NpgsqlCommand command = context.CreateCommand(sql))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("p" + i, values[i]);
                }
                command.ExecuteNonQuery();
            }
        }

        private static void Import(NpgsqlConnection connection, string table, string path)
        {
            using (TextWriter writer = connection.BeginTextImport("COPY " + table + " FROM STDIN"))
            {
                // The whole file is read into memory as UTF-8 without a byte order mark and passed
                // as COPY text. Disposing the writer finishes the import.
                writer.Write(File.ReadAllText(path, new System.Text.UTF8Encoding(false)));
            }
        }

        /// <summary>
        /// テーブルのデータファイルを削除します。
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
        /// 復元を終えて作業フォルダーを削除します。
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>処理結果</returns>
        public BusinessResult EndRecovery(string key)
        {
            BackupWork.End(key);
            return new BusinessResult();
        }
    }
}
