/*
 * Writes every row of a data reader to a text file in PostgreSQL COPY text format, as the file
 * side of the bulk copy that IDbBulkCopy describes. Write reads each row by column position, turns
 * every value into one escaped field through FormatValue, joins the fields with tabs and ends each
 * row with "\n". The reader must return its columns in the same order as Columns.
 */
namespace TORMETO.BaseFramework
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 1 テーブル分の行を保存したバックアップファイルを表します。
    /// ファイルは UTF-8 のテキストで、1 行が 1 レコード、列はタブ区切り、NULL は \N、
    /// '\'・タブ・改行はバックスラッシュでエスケープします (PostgreSQL の COPY テキスト形式)。
    /// </summary>
    public class DbBackupFile
    {
        #region コンストラクタ

        /// <summary>
        /// ファイル名、テーブル名、列を指定して初期化します。
        /// </summary>
        public DbBackupFile(string fileName, string table, IEnumerable<DbTableColumn> columns)
        {
            this.FileName = fileName;
            this.Table = table;
            // The columns are copied into a new list here, so later changes to the caller's
            // sequence do not change what Write reads; a null sequence throws at this point.
            this.Columns = columns.ToList();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// バックアップファイルのパスを取得します。
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// テーブル名を取得します。
        /// </summary>
        public string Table { get; private set; }

        /// <summary>
        /// 列を保存順に取得します。
        /// </summary>
        public IList<DbTableColumn> Columns { get; private set; }

        #endregion

        #region メソッド

        /// <summary>
        /// リーダーの全行を列の順にファイルへ書き込み、書き込んだ行数を返します。
        /// </summary>
        public int Write(IDataReader reader)
        {
            var count = 0;
            // The file is created or overwritten, with UTF-8 and no byte-order mark; an empty
            // reader leaves an empty file and returns 0.
            using (var writer = new StreamWriter(this.FileName, false, new UTF8Encoding(false))) {
                // Lines end with a bare LF, so any CR inside a value has to be escaped by
                // FormatValue.
                writer.NewLine = "\n";
                while (reader.Read()) {
                    // Only ordinals 0 to Columns.Count - 1 are read; extra reader columns are
                    // ignored, and a reader with fewer columns throws from GetValue.
                    writer.WriteLine(string.Join("\t", Enumerable.Range(0, this.Columns.Count).Select(i => FormatValue(reader.GetValue(i)))));
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 値を COPY テキスト形式の 1 項目に変換します。
        /// </summary>
        private static string FormatValue(object value)
        {
            string text;
            if (value == null || value is DBNull) {
                return @"\N";
            } else if (value is byte[]) {
                // For example, bytes {0x0A, 0xFF} give \x0aff, and the escaping on the last line
                // turns this into \\x0aff in the file.
                text = @"\x" + string.Concat(((byte[])value).Select(b => b.ToString("x2")));
            } else if (value is DateTime) {
                text = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
            } else if (value is IFormattable) {
                text = ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            } else {
                text = value.ToString();
            }
            // The backslash is replaced first, so the backslashes added for tab, LF and CR are not
            // doubled again: a value a<TAB>b becomes a\tb, not a\\tb.
            return text.Replace(@"\", @"\\").Replace("\t", @"\t").Replace("\n", @"\n").Replace("\r", @"\r");
        }

        #endregion
    }
}
