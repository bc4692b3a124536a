/*
 * Reads rows in COPY text format from a StreamReader, one line per Read call. Each line is split
 * on tabs, \N fields become DBNull and the rest are unescaped, and the result is stored in
 * CurrentValues for the RowDataReader getters. Column names come from the supplied list, and every
 * column reports string and text. The reader is closed and disposed when input runs out.
 */
namespace TORMETO.SaasClient2
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using TORMETO.BaseFramework;

    /// <summary>
    /// BulkCopyOut の応答を読むデータリーダーです。応答は 1 行 1 レコード、列はタブ区切りで、
    /// NULL は \N、'\'・タブ・改行はバックスラッシュでエスケープされています (PostgreSQL の COPY テキスト形式)。
    /// 値はすべて文字列で返します。
    /// </summary>
    public class BulkCopyOutReader : RowDataReader
    {
        private readonly IList<DbTableColumn> m_Columns;
        private readonly StreamReader m_Reader;
        private bool m_IsClosed;

        public BulkCopyOutReader(IEnumerable<DbTableColumn> columns, StreamReader reader)
        {
            // Copied into a list so FieldCount and GetName use a fixed snapshot and the input
            // sequence is enumerated once.
            this.m_Columns = columns.ToList();
            this.m_Reader = reader;
        }

        public override int RecordsAffected => -1;

        public override int FieldCount => this.m_Columns.Count;

        /// <summary>
        /// Reports true until the reader closes, not whether any row exists.
        /// </summary>
        public override bool HasRows => !this.m_IsClosed;

        public override bool IsClosed => this.m_IsClosed;

        public override string GetName(int ordinal) => this.m_Columns[ordinal].Name;

        public override Type GetFieldType(int ordinal) => typeof(string);

        public override string GetDataTypeName(int ordinal) => "text";

        public override bool NextResult() => false;

        public override bool Read()
        {
            // After closing, Read returns false without touching the disposed reader.
            var line = this.m_IsClosed ? null : this.m_Reader.ReadLine();
            if (line == null) {
                this.CurrentValues = null;
                this.Close();
                return false;
            }
            var fields = line.Split('\t');
            if (fields.Length != this.m_Columns.Count) {
                throw new FormatException($"一括コピーの行の列数が {this.m_Columns.Count} ではありません。({fields.Length})");
            }
            // The \N check runs before unescaping, so an escaped field \\N becomes the text \N,
            // not a null.
            this.CurrentValues = fields.Select(f => f == @"\N" ? (object)DBNull.Value : Unescape(f)).ToArray();
            return true;
        }

        public override void Close()
        {
            if (!this.m_IsClosed) {
                this.m_IsClosed = true;
                this.m_Reader.Dispose();
            }
        }

        /// <summary>
        /// COPY テキスト形式のバックスラッシュエスケープ (\\ \t \n \r \b \f \v) を戻します。
        /// </summary>
        internal static string Unescape(string field)
        {
            if (field.IndexOf('\\') < 0) {
                return field;
            }
            var sb = new StringBuilder(field.Length);
            for (var i = 0; i < field.Length; i++) {
                var c = field[i];
                // A backslash at the very end of a field has nothing to escape and is kept as is.
                if (c != '\\' || i + 1 == field.Length) {
                    sb.Append(c);
                    continue;
                }
                c = field[++i];
                switch (c) {
                    case 't': sb.Append('\t'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'v': sb.Append('\v'); break;
                    // Any other escaped character, including a second backslash, is taken
                    // literally, so a\\b yields a\b.
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }
    }
}
