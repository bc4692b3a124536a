/*
 * Parses the whole Execute response once and walks its results in order. The rows of the current
 * result are kept as raw strings and split only when Read reaches them. When a page runs out and
 * hasmore is true, FetchRows asks the command for the next page and replaces the row list.
 * NextResult first fetches and drops any pages still left, then moves to the next result.
 */
namespace TORMETO.SaasClient2
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Execute の応答を読むデータリーダーです。応答は次の JSON です。
    /// {"results":[{"recordsaffected":-1,"schema":"表,列,java.sql.Types,型名,…","rows":["1,\"abc\",?",…],"hasmore":true}, …]}
    /// 行は FieldValue のトークン (? は NULL、文字列は "…") のカンマ区切りです。
    /// hasmore が true の結果の続きの行は Fetch で取得します。
    /// </summary>
    public class Saas2DataReader : RowDataReader
    {
        private readonly Saas2Command m_Command;
        private readonly JArray m_Results;
        private readonly bool m_IsLegacyDatabase;
        private int m_ResultIndex;
        private FieldInfo[] m_Fields;
        private List<string> m_Rows;
        private int m_RowIndex;
        private bool m_HasMore;
        private bool m_IsClosed;

        internal Saas2DataReader(Saas2Command command, string body)
        {
            this.m_Command = command;
            // A body with no "results" gives an empty array; SetResult(0) then yields no fields
            // and no rows.
            this.m_Results = (JArray)JObject.Parse(body)["results"] ?? new JArray();
            // With no command or connection, an empty connection string is parsed, so legacy mode
            // is off.
            this.m_IsLegacyDatabase = new Saas2ConnectionStringBuilder(command?.Connection?.ConnectionString ?? string.Empty).LegacyDatabase;
            this.SetResult(0);
        }

        /// <summary>
        /// Returns -1 when the result index is past the end or the result has no recordsaffected
        /// value.
        /// </summary>
        public override int RecordsAffected => this.m_ResultIndex < this.m_Results.Count ? ((int?)this.m_Results[this.m_ResultIndex]["recordsaffected"] ?? -1) : -1;

        public override int FieldCount => this.m_Fields.Length;

        public override bool HasRows => 0 < this.m_Rows.Count;

        public override bool IsClosed => this.m_IsClosed;

        public override string GetName(int ordinal) => this.m_Fields[ordinal].Name;

        public override Type GetFieldType(int ordinal) => this.m_Fields[ordinal].ObjectType;

        public override string GetDataTypeName(int ordinal) => this.m_Fields[ordinal].Type.ToString();

        public override void Close()
        {
            this.m_IsClosed = true;
        }

        public override bool Read()
        {
            if (this.m_IsClosed) {
                return false;
            }
            this.m_RowIndex++;
            // For example, with rows ["a","b"] and hasmore true, the third Read moves the index to
            // 2, which is past the end, so it fetches the next page and returns that page's first
            // row.
            if (this.m_Rows.Count <= this.m_RowIndex && this.m_HasMore) {
                this.FetchRows();
            }
            // A fetched page with no rows also ends reading here.
            if (this.m_Rows.Count <= this.m_RowIndex) {
                this.CurrentValues = null;
                return false;
            }
            var tokens = SplitRow(this.m_Rows[this.m_RowIndex]);
            // Tokens are matched to fields by position, and each is decoded by its FieldInfo with
            // the legacy binary setting.
            this.CurrentValues = this.m_Fields.Select((f, i) => f.ToObject(new FieldValue(tokens[i]), this.m_IsLegacyDatabase)).ToArray();
            return true;
        }

        public override bool NextResult()
        {
            // 読み残した続きの行はサーバーから捨ててから次の結果に進みます。
            while (this.m_HasMore) {
                this.FetchRows();
            }
            // The drain loop runs before the closed check, so pages are still fetched from a
            // closed reader; it then returns false.
            if (this.m_IsClosed || this.m_Results.Count <= this.m_ResultIndex + 1) {
                return false;
            }
            this.SetResult(this.m_ResultIndex + 1);
            return true;
        }

        private void SetResult(int index)
        {
            this.m_ResultIndex = index;
            var result = index < this.m_Results.Count ? this.m_Results[index] : new JObject();
            var schema = (string)result["schema"];
            // A result without a schema, such as an update count, has zero fields.
            this.m_Fields = string.IsNullOrEmpty(schema) ? new FieldInfo[0] : FieldInfo.Parse(schema);
            this.SetRows(result);
        }

        private void SetRows(JToken page)
        {
            this.m_Rows = page["rows"]?.Select(t => (string)t).ToList() ?? new List<string>();
            this.m_HasMore = (bool?)page["hasmore"] ?? false;
            // Starts at -1 so the first Read lands on row 0.
            this.m_RowIndex = -1;
            this.CurrentValues = null;
        }

        private void FetchRows()
        {
            this.SetRows(JObject.Parse(this.m_Command.FetchAsync(CancellationToken.None).GetAwaiter().GetResult()));
            // Set to 0, not -1, because the Read that called FetchRows uses the new page's first
            // row at once.
            this.m_RowIndex = 0;
        }

        /// <summary>
        /// 行をカンマで区切ります。"…" の中のカンマ (と "" ) は区切りとみなしません。
        /// </summary>
        internal static string[] SplitRow(string row)
        {
            var tokens = new List<string>();
            var inQuotes = false;
            var start = 0;
            // A quote flips the in-quotes flag, so a doubled "" flips twice and leaves it
            // unchanged; quotes are kept in the tokens for FieldValue to interpret.
            for (var i = 0; i < row.Length; i++) {
                if (row[i] == '"') {
                    inQuotes = !inQuotes;
                } else if (row[i] == ',' && !inQuotes) {
                    tokens.Add(row.Substring(start, i - start));
                    start = i + 1;
                }
            }
            // The last token is always added, so "" gives one empty token and "1," gives ["1",
            // ""]; for example, 1,"a,b",? gives ["1", "\"a,b\"", "?"].
            tokens.Add(row.Substring(start));
            return tokens.ToArray();
        }
    }
}
