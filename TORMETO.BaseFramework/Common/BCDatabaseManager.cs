/*
 * Administers data-area schemas in PostgreSQL: it looks up the collation, loads tab-separated
 * script files into tables, checks schemas and tables, replaces text in a column and runs VACUUM.
 * Table and column names spliced into SQL go through Quote, while values go in as @p parameters.
 * When a script renumbers Ids, its old-to-new map and last Id are stored in the caller's
 * BEDatabaseScriptCondition. MapId uses them in later scripts to rewrite referencing columns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// データベース (データ領域のスキーマ) の管理のビジネスコンポーネントです。
    /// </summary>
    public class BCDatabaseManager : IBCDatabaseManager
    {
        #region メソッド

        /// <summary>
        /// データベースの照合順序を取得します。PostgreSQL の比較は大文字小文字を区別し、C/POSIX ではバイナリ順です。
        /// </summary>
        /// <param name="databaseName">データベース名 (照合順序は PostgreSQL のデータベースで共通です)</param>
        /// <returns>照合順序</returns>
        public BusinessValueResult<DatabaseCollationType> GetDatabaseCollation(string databaseName)
        {
            // Reads the collation of the connected database only. Any value other than C or POSIX
            // is reported as case-sensitive.
            string collate = (string)CommonDb.Scalar(false, "SELECT datcollate FROM pg_database WHERE datname = current_database()");
            return new BusinessValueResult<DatabaseCollationType>
            {
                BusinessValue = collate == "C" || collate == "POSIX" ? DatabaseCollationType.Binary : DatabaseCollationType.CaseSensitive
            };
        }

        /// <summary>
        /// 初期データのスクリプトを現在のデータベースのスクリプトの表（ファイル名の先頭の表名: 表名.InitialData.sql など）に入れます。
        /// スクリプトは Shift_JIS のタブ区切りで、1 行目が列名、2 行目からが行です。空の値は NULL です。
        /// </summary>
        /// <param name="filePath">スクリプトのパス</param>
        /// <param name="condition">条件</param>
        /// <returns>入れた行数</returns>
        public BusinessIntResult ExecuteScriptFile_Internal(string filePath, BEDatabaseScriptCondition condition)
        {
            string[] lines = File.ReadAllLines(filePath, Encoding.GetEncoding(932));
            if (lines.Length == 0)
            {
                return new BusinessIntResult();
            }
            // TargetTable は呼び出し側の対象で、スクリプトの表と違うことがある（期末更新のスクリプトの手順はどれも KmkAttribute）
            string table = Quote(Path.GetFileName(filePath).Split('.')[0]);
            string[] columns = lines[0].Split('\t');
            // Renumbering is switched on either by the AutoNewId property or by the AutoNewId
            // behavior flag.
            bool autoNewId = condition.AutoNewId || (condition.Behavior & DatabaseScriptBehavior.AutoNewId) != 0;
            bool update = (condition.Behavior & DatabaseScriptBehavior.Update) != 0;
            bool ignoreError = (condition.Behavior & DatabaseScriptBehavior.IgnoreErrorContinue) != 0;
            if ((condition.Behavior & DatabaseScriptBehavior.DELETE_INSERT) != 0)
            {
                CommonDb.Execute(false, "DELETE FROM " + table);
            }
            // Ids are renumbered only when the header has a column named exactly Id. nextId starts
            // at the table's current maximum, so with a maximum of 40 the first renumbered row
            // gets 41.
            int idColumn = Array.IndexOf(columns, "Id");
            int nextId = autoNewId && idColumn >= 0 ? Convert.ToInt32(CommonDb.Scalar(false, "SELECT COALESCE(MAX(\"Id\"), 0) FROM " + table)) : 0;
            Dictionary<int, int> idMap = new Dictionary<int, int>();
            string sql = "INSERT INTO " + table + " (" + string.Join(", ", columns.Select(Quote)) + ") VALUES (" +
                string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
            // With Update and an Id column, a row whose Id already exists has all its other
            // columns overwritten instead of failing.
            if (update && idColumn >= 0)
            {
                sql += " ON CONFLICT (\"Id\") DO UPDATE SET " + string.Join(", ", columns.Where(c => c != "Id").Select(c => Quote(c) + " = EXCLUDED." + Quote(c)));
            }
            int count = 0;
            foreach (string line in lines.Skip(1).Where(l => l.Length > 0))
            {
                string[] texts = line.Split('\t');
                // Resizing pads a short line with nulls, so missing trailing values become NULL,
                // and drops any fields beyond the header.
                Array.Resize(ref texts, columns.Length);
                object[] values = new object[columns.Length];
                for (int i = 0; i < columns.Length; i++)
                {
                    string text = string.IsNullOrEmpty(texts[i]) ? null : texts[i];
                    // Every column goes through MapId. The Id column is renumbered when requested,
                    // and other integer columns may be rewritten to new referenced Ids.
                    values[i] = new CommonDb.UntypedText { Text = MapId(condition, columns[i], text, i == idColumn && autoNewId ? idMap : null, ref nextId) };
                }
                // With IgnoreErrorContinue, a row rejected by PostgreSQL is skipped and not
                // counted. Other exceptions still propagate.
                try
                {
                    count += CommonDb.Execute(false, sql, values);
                }
                catch (Npgsql.PostgresException) when (ignoreError)
                {
                }
            }
            // Only a target the caller registered in RefTargetTables publishes its Id map and last
            // Id for later scripts. Without renumbering, the map is empty and the last Id is 0.
            if (condition.RefTargetTables != null && condition.RefTargetTables.ContainsKey(condition.TargetTable))
            {
                condition.IdMaps[condition.TargetTable] = idMap;
                condition.RefTargetTables[condition.TargetTable] = nextId;
            }
            return new BusinessIntResult { BusinessValue = count };
        }

        /// <summary>
        /// 現在のデータベースにテーブルがあるかどうかを返します。
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <returns>ある場合 true</returns>
        public bool ExistTable_Internal(string tableName)
        {
            // to_regclass returns NULL rather than raising an error for an unknown name. Quoting
            // keeps the name's exact case, and the name resolves through the search path.
            return CommonDb.Scalar(false, "SELECT to_regclass(@p0)::text", Quote(tableName)) != null;
        }

        /// <summary>
        /// データベース (スキーマ) があるかどうかを返します。
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <returns>ある場合 true</returns>
        public bool ExistDatabase_Internal(string databaseName)
        {
            return CommonDb.Scalar(false, "SELECT 1 FROM information_schema.schemata WHERE schema_name = @p0", databaseName) != null;
        }

        /// <summary>
        /// すべてのデータベース (システムのものを除くスキーマ) を取得します。
        /// </summary>
        /// <returns>データベース名</returns>
        public BusinessEntityResult<List<string>> GetAllDatabases_Internal()
        {
            // In the LIKE pattern the backslash escapes the underscore, so only names starting
            // with pg_ are excluded and a name like pgx is kept.
            List<string> names = CommonDb.Query(false,
                "SELECT schema_name FROM information_schema.schemata WHERE schema_name NOT IN ('public', 'information_schema') AND schema_name NOT LIKE 'pg\\_%' ORDER BY schema_name",
                reader => reader.GetString(0));
            return new BusinessEntityResult<List<string>> { Target = names };
        }

        /// <summary>
        /// 現在のデータベースのテーブルの列の値に含まれる文字列を置き換えます。
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="columnName">列名</param>
        /// <param name="oldValue">置き換える文字列</param>
        /// <param name="newValue">新しい文字列</param>
        /// <returns>置き換えた行数</returns>
        public BusinessIntResult ReplaceColumnValue_Internal(string tableName, string columnName, string oldValue, string newValue)
        {
            string column = Quote(columnName);
            // The strpos test limits the update, and the returned count, to rows that contain
            // oldValue. replace changes every occurrence, so 'a-b-c' with '-' to '/' becomes
            // 'a/b/c'.
            int count = CommonDb.Execute(false, "UPDATE " + Quote(tableName) + " SET " + column + " = replace(" + column + ", @p0, @p1) WHERE strpos(" + column + ", @p0) > 0",
                oldValue, newValue);
            return new BusinessIntResult { BusinessValue = count };
        }

        /// <summary>
        /// データベースの不要な領域を回収します (VACUUM)。
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <returns>処理結果</returns>
        public BusinessResult ShrinkTransactionLog(string databaseName)
        {
            CommonDb.Execute(true, "VACUUM");
            return new BusinessResult();
        }

        /// <summary>
        /// 識別子を引用符で囲みます。
        /// </summary>
        /// <param name="name">識別子</param>
        /// <returns>引用符で囲んだ識別子</returns>
        internal static string Quote(string name)
        {
            // Embedded double quotes are doubled, so a"b becomes "a""b", and the quoted name keeps
            // its case.
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private static string MapId(BEDatabaseScriptCondition condition, string column, string value, Dictionary<int, int> idMap, ref int nextId)
        {
            int id;
            if (value == null || !int.TryParse(value, out id))
            {
                return value;
            }
            if (idMap != null)
            {
                // This branch renumbers the table's own Id. With nextId 40, a script Id of 7
                // becomes 41, and 7→41 is recorded for referencing tables.
                idMap[id] = ++nextId;
                return nextId.ToString();
            }
            foreach (KeyValuePair<string, Dictionary<int, int>> map in condition.IdMaps)
            {
                int newId;
                // A column named after a loaded table plus Id, such as HeaderId for Header, takes
                // the new Id mapped from its old value. Unmapped values fall through.
                if (column == map.Key + "Id" && map.Value.TryGetValue(id, out newId))
                {
                    return newId.ToString();
                }
            }
            // スクリプトで入れていない参照先のテーブル（呼び出し側が先に登録したヘッダーなど）は、その最後の Id（0 ならテーブルの最大の Id）
            int lastId;
            // For example, HeaderId with RefTargetTables[Header] = 12 and no map for Header
            // becomes 12, whatever the script held. A value of 0 there means the table's current
            // maximum Id.
            string refTable = column.EndsWith("Id") ? column.Substring(0, column.Length - 2) : string.Empty;
            if (condition.RefTargetTables != null && !condition.IdMaps.ContainsKey(refTable) && condition.RefTargetTables.TryGetValue(refTable, out lastId))
            {
                return (lastId != 0 ? lastId : Convert.ToInt32(CommonDb.Scalar(false, "SELECT COALESCE(MAX(\"Id\"), 0) FROM " + Quote(refTable)))).ToString();
            }
            return value;
        }

        #endregion
    }
}
