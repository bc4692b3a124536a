// Part of the SaasServlet stand-in (stands in for the SaaS servlet "TormetoServlet6").
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using java.sql;

namespace SaasServlet
{
    /// <summary>
    /// One statement's result: the affected row count, or (-1) a row set with its schema
    /// ("table,name,java.sql.Types code,type name without modifiers" per column; no commas allowed) and its rows as comma-joined value tokens
    /// (? for NULL, "..." with "" \\ \r \n \t escapes for text, Base64 for binary).
    /// </summary>
    public sealed class ServletResult
    {
        public int RecordsAffected { get; private set; } = -1;

        public string Schema { get; private set; }

        public List<string> Rows { get; } = new List<string>();

        /// <summary>Rows already sent.</summary>
        public int Sent { get; private set; }

        public bool HasMore => Sent < Rows.Count;

        public static ServletResult FromCount(int recordsAffected) => new ServletResult { RecordsAffected = recordsAffected };

        public static async Task<ServletResult> ReadAsync(DbDataReader reader)
        {
            var result = new ServletResult();
            var codes = Enumerable.Range(0, reader.FieldCount).Select(i => TypeCode(reader.GetFieldType(i))).ToArray();
            result.Schema = string.Join(",", Enumerable.Range(0, reader.FieldCount).Select(i => $",{reader.GetName(i)},{(int)codes[i]},{reader.GetDataTypeName(i).Split('(')[0]}"));
            while (await reader.ReadAsync())
            {
                result.Rows.Add(string.Join(",", Enumerable.Range(0, reader.FieldCount).Select(i => reader.IsDBNull(i) ? "?" : Token(reader.GetValue(i), codes[i]))));
            }
            return result;
        }

        /// <summary>The next page: at most maxRows rows and maxMegaBytes MB (0: no limit), at least one row.</summary>
        public JsonObject NextPage(int maxRows, int maxMegaBytes)
        {
            var rows = new JsonArray();
            long bytes = 0;
            while (HasMore && (rows.Count == 0 || ((maxRows <= 0 || rows.Count < maxRows) && (maxMegaBytes <= 0 || bytes < maxMegaBytes * 1024L * 1024L))))
            {
                bytes += Encoding.UTF8.GetByteCount(Rows[Sent]);
                rows.Add(Rows[Sent++]);
            }
            return new JsonObject { ["rows"] = rows, ["hasmore"] = HasMore };
        }

        private static Types TypeCode(Type type)
        {
            if (type == typeof(short)) return Types.SMALLINT;
            if (type == typeof(int)) return Types.INTEGER;
            if (type == typeof(long)) return Types.BIGINT;
            if (type == typeof(float)) return Types.REAL;
            if (type == typeof(double)) return Types.DOUBLE;
            if (type == typeof(decimal)) return Types.NUMERIC;
            if (type == typeof(bool)) return Types.BOOLEAN;
            if (type == typeof(string)) return Types.VARCHAR;
            if (type == typeof(DateTime)) return Types.TIMESTAMP;
            if (type == typeof(byte[])) return Types.VARBINARY;
            return Types.OTHER;
        }

        private static string Token(object value, Types code)
        {
            switch (code)
            {
                case Types.BOOLEAN:
                    return (bool)value ? "true" : "false";
                case Types.TIMESTAMP:
                    return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
                case Types.VARBINARY:
                    return Convert.ToBase64String((byte[])value);
                case Types.VARCHAR:
                case Types.OTHER:
                    var text = Convert.ToString(value, CultureInfo.InvariantCulture);
                    return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\"\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t") + "\"";
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
