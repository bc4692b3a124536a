// Part of the SaasServlet stand-in (stands in for the SaaS servlet "TormetoServlet6").
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Npgsql;
using NpgsqlTypes;
using TORMETO.SaasClient2;

namespace SaasServlet
{
    /// <summary>Runs an Execute request's SQL on the session's connection, once per parameter row.</summary>
    public static class SqlRunner
    {
        /// <summary>
        /// Splits the SQL on ';' (outside literals and comments) and turns each JDBC '?' into @pN (N counted over the
        /// whole text), so each statement binds only the parameters it uses.
        /// </summary>
        public static List<(string Text, List<int> Indexes)> SplitStatements(string sql)
        {
            var masked = sql.PreprocessParseSql();
            var statements = new List<(string, List<int>)>();
            var text = new StringBuilder();
            var indexes = new List<int>();
            var count = 0;
            for (var i = 0; i <= sql.Length; i++)
            {
                if (i == sql.Length || masked[i] == ';')
                {
                    if (!string.IsNullOrWhiteSpace(text.ToString()))
                    {
                        statements.Add((text.ToString(), indexes));
                    }
                    text.Clear();
                    indexes = new List<int>();
                }
                else if (masked[i] == '?')
                {
                    indexes.Add(count);
                    text.Append("@p").Append(++count).Append(' ');
                }
                else
                {
                    text.Append(sql[i]);
                }
            }
            return statements;
        }

        public static async Task<List<ServletResult>> ExecuteAsync(ServletSession session, ServletCommand command, string sql, string parameterTypes, JsonArray parameterValues, int timeoutSeconds)
        {
            var statements = SplitStatements(sql);
            var types = (parameterTypes ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(Enum.Parse<java.sql.Types>).ToArray();
            var rows = parameterValues?.Count > 0 ? parameterValues.Select(r => r.AsArray()).ToList() : new List<JsonArray> { new JsonArray() };
            var results = new List<ServletResult>();
            await session.Gate.WaitAsync();
            try
            {
                foreach (var row in rows)
                {
                    foreach (var (text, indexes) in statements)
                    {
                        await using var cmd = new NpgsqlCommand(text, session.Connection, session.Transaction) { CommandTimeout = timeoutSeconds };
                        foreach (var i in indexes)
                        {
                            cmd.Parameters.Add(ToParameter(i, types[i], row[i]));
                        }
                        command.Current = cmd;
                        await using var reader = await cmd.ExecuteReaderAsync();
                        results.Add(reader.FieldCount > 0 ? await ServletResult.ReadAsync(reader) : ServletResult.FromCount(reader.RecordsAffected));
                    }
                }
                return results;
            }
            finally
            {
                command.Current = null;
                session.Gate.Release();
            }
        }

        private static NpgsqlParameter ToParameter(int index, java.sql.Types type, JsonNode value)
        {
            var text = value == null ? null : value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
            var inv = CultureInfo.InvariantCulture;
            (NpgsqlDbType, object) pair = type switch
            {
                java.sql.Types.SMALLINT => (NpgsqlDbType.Smallint, text == null ? null : (object)short.Parse(text, inv)),
                java.sql.Types.INTEGER => (NpgsqlDbType.Integer, text == null ? null : int.Parse(text, inv)),
                java.sql.Types.BIGINT => (NpgsqlDbType.Bigint, text == null ? null : long.Parse(text, inv)),
                java.sql.Types.REAL => (NpgsqlDbType.Real, text == null ? null : float.Parse(text, inv)),
                java.sql.Types.FLOAT or java.sql.Types.DOUBLE => (NpgsqlDbType.Double, text == null ? null : double.Parse(text, inv)),
                java.sql.Types.NUMERIC or java.sql.Types.DECIMAL => (NpgsqlDbType.Numeric, text == null ? null : decimal.Parse(text, NumberStyles.Float, inv)),
                java.sql.Types.BIT or java.sql.Types.BOOLEAN => (NpgsqlDbType.Boolean, text == null ? null : bool.Parse(text)),
                java.sql.Types.TIMESTAMP => (NpgsqlDbType.Timestamp, text == null ? null : DateTime.Parse(text, inv)),
                java.sql.Types.BINARY or java.sql.Types.VARBINARY or java.sql.Types.LONGVARBINARY or java.sql.Types.BLOB => (NpgsqlDbType.Bytea, text == null ? null : Convert.FromBase64String(text)),
                java.sql.Types.CHAR or java.sql.Types.VARCHAR or java.sql.Types.LONGVARCHAR or java.sql.Types.NCHAR or java.sql.Types.NVARCHAR or java.sql.Types.LONGNVARCHAR => (NpgsqlDbType.Text, text),
                _ => (NpgsqlDbType.Unknown, text),
            };
            return new NpgsqlParameter("p" + (index + 1), pair.Item1) { Value = pair.Item2 ?? DBNull.Value };
        }
    }
}
