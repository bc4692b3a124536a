/*
 * Manages a per-key work folder under the system temp path for backup and restore. Begin creates
 * the folder with a random key and stores the database name in a file named database.
 * GetTableFile, GetDatabase and End find everything from that key alone, and every path goes
 * through GetDirectory's key check. Hash and IsCommonTable support the checks made before a
 * restore.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Npgsql;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// バックアップと復元の作業フォルダー (一時フォルダーの TORMETO.Backup\&lt;キー&gt;) です。
    /// 作業フォルダーには対象のデータベース名と、テーブルごとのデータファイル (PostgreSQL の COPY 形式) を置きます。
    /// </summary>
    internal static class BackupWork
    {
        private const string DatabaseFile = "database";

        /// <summary>作業を始めてキーを返します。</summary>
        internal static string Begin(string databaseName)
        {
            // The "N" format gives 32 hex digits without hyphens, which is a valid folder name.
            string key = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(GetDirectory(key));
            File.WriteAllText(Path.Combine(GetDirectory(key), DatabaseFile), databaseName ?? string.Empty);
            return key;
        }

        /// <summary>作業の対象のデータベース名を取得します。</summary>
        internal static string GetDatabase(string key)
        {
            return File.ReadAllText(Path.Combine(GetDirectory(key), DatabaseFile));
        }

        /// <summary>テーブルのデータファイルのパスを取得します。</summary>
        internal static string GetTableFile(string key, string tableName)
        {
            // Escaping keeps characters such as / out of the file name, e.g. a/b becomes
            // a%2Fb.copy.
            return Path.Combine(GetDirectory(key), Uri.EscapeDataString(tableName) + ".copy");
        }

        /// <summary>
        /// データ領域に無く public にある共通のテーブル (データ領域名の列 "DataArea" で行を分けるテーブル) かどうかを返します。
        /// </summary>
        internal static bool IsCommonTable(NpgsqlConnection connection, string databaseName, string tableName)
        {
            // to_regclass returns null for a missing table instead of failing. The query is
            // therefore true only when the table is absent from the area's schema and present in
            // public.
            using (NpgsqlCommand command = new NpgsqlCommand("SELECT to_regclass(quote_ident(@p0) || '.' || quote_ident(@p1)) IS NULL AND to_regclass('public.' || quote_ident(@p1)) IS NOT NULL", connection))
            {
                command.Parameters.AddWithValue("p0", databaseName);
                command.Parameters.AddWithValue("p1", tableName);
                return (bool)command.ExecuteScalar();
            }
        }

        /// <summary>作業フォルダーを削除します。</summary>
        internal static void End(string key)
        {
            if (Directory.Exists(GetDirectory(key)))
            {
                Directory.Delete(GetDirectory(key), true);
            }
        }

        /// <summary>ファイルの SHA-256 を 16 進で返します。</summary>
        internal static string Hash(string path)
        {
            using (SHA256 sha = SHA256.Create())
            using (FileStream stream = File.OpenRead(path))
            {
                StringBuilder text = new StringBuilder();
                // Each byte becomes two lowercase hex digits, 64 characters in all.
                foreach (byte b in sha.ComputeHash(stream))
                {
                    text.Append(b.ToString("x2"));
                }
                return text.ToString();
            }
        }

        /// <summary>キーの作業フォルダーを取得します。</summary>
        private static string GetDirectory(string key)
        {
            // Rejects keys that could lead outside the work root, such as keys with path
            // separators or "..".
            if (key == null || key.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || key.Contains(".."))
            {
                throw new TormetoArgumentException("バックアップのキーが正しくありません。");
            }
            return Path.Combine(Path.Combine(Path.GetTempPath(), "TORMETO.Backup"), key);
        }
    }
}
