/*
 * Describes one column of a schema received as CSV, pairing a table name, a column name and a
 * java.sql.Types code, and turns that code into an ADO.NET DbType and a CLR type. The static Parse
 * reads the schema CSV into an array of these descriptions, and ToObject then uses a description
 * to turn a field's text into a typed value, or DBNull for a database null. DbType, ObjectType and
 * ToObject share the same grouping of type codes, so a code added to one switch needs the same
 * case in the other two. Unlisted codes are accepted when an instance is built and throw only when
 * one of those three members is used.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using java.sql;

namespace TORMETO.SaasClient2
{
    using Types = java.sql.Types;

    /// <summary>
    /// INTERNAL USE ONLY
    /// フィールド情報を表すクラス
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("TableName = {TableName}, Name = {Name}, Type = {Type}")]
    internal class FieldInfo
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="tableName">検索対象テーブル名</param>
        /// <param name="name">フィールド名</param>
        /// <param name="type">フィールド値型</param>
        public FieldInfo(string tableName, string name, Types type)
        {
            // TableName is stored as given, null included; only Name is normalised.
            this.TableName = tableName;
            // A null name becomes an empty string, so readers of Name never see null.
            this.Name = name ?? string.Empty;
            this.Type = type;
        }

        /// <summary>
        /// 検索対象テーブル名を取得します。
        /// </summary>
        /// <value>検索対象テーブル名</value>
        public string TableName { get; private set; }

        /// <summary>
        /// フィールド名を取得します。
        /// </summary>
        /// <value>フィールド名</value>
        public string Name { get; private set; }

        /// <summary>
        /// フィールドの型を取得します。
        /// </summary>
        /// <value>フィールドの型</value>
        public Types Type { get; private set; }

        /// <summary>
        /// フィールドの型を DbType 列挙型の値に変換して返します。
        /// </summary>
        /// <value>フィールドの型</value>
        /// <exception cref="System.ArgumentOutOfRangeException">Type の値として無効な場合</exception>
        public DbType DbType
        {
            get
            {
                // The groups here must stay aligned with ObjectType; for example FLOAT and REAL
                // both give Single, so JDBC FLOAT maps to a 32-bit value, not a double.
                switch (this.Type)
                {
                    case Types.SMALLINT:
                        return DbType.Int16;
                    case Types.INTEGER:
                        return DbType.Int32;
                    case Types.BIGINT:
                        return DbType.Int64;
                    case Types.FLOAT:
                    case Types.REAL:
                        return DbType.Single;
                    case Types.DOUBLE:
                        return DbType.Double;
                    case Types.NUMERIC:
                    case Types.DECIMAL:
                        return DbType.Decimal;
                    case Types.BIT:
                    case Types.BOOLEAN:
                        return DbType.Boolean;
                    case Types.LONGVARCHAR:
                    case Types.CHAR:
                    case Types.VARCHAR:
                    case Types.NVARCHAR:
                    case Types.NCHAR:
                    case Types.LONGNVARCHAR:
                    // OTHER is treated as text, so values of unlisted vendor types pass through as
                    // strings.
                    case Types.OTHER:
                        return DbType.String;
                    case Types.TIMESTAMP:
                        return DbType.DateTime;
                    case Types.BINARY:
                    case Types.VARBINARY:
                    case Types.LONGVARBINARY:
                    case Types.BLOB:
                        return DbType.Binary;
                    default:
                        // Codes not listed above, such as DATE or TIME, land here and throw on
                        // every read of DbType.
                        throw new ArgumentOutOfRangeException(string.Format("{0} 型はサポートされていません。", this.Type));
                }
            }
        }

        /// <summary>
        /// フィールドの型を .NET Framework 定義の型に変換して返します。
        /// </summary>
        /// <value>フィールドの型</value>
        /// <exception cref="System.ArgumentOutOfRangeException">Type の値として無効な場合</exception>
        public Type ObjectType
        {
            get
            {
                // Mirrors DbType case for case, e.g. INTEGER gives DbType.Int32 there and
                // typeof(Int32) here, so both views of a column agree.
                switch (this.Type)
                {
                    case Types.SMALLINT:
                        return typeof(System.Int16);
                    case Types.INTEGER:
                        return typeof(System.Int32);
                    case Types.BIGINT:
                        return typeof(System.Int64);
                    case Types.FLOAT:
                    case Types.REAL:
                        return typeof(System.Single);
                    case Types.DOUBLE:
                        return typeof(System.Double);
                    case Types.NUMERIC:
                    case Types.DECIMAL:
                        return typeof(System.Decimal);
                    case Types.BIT:
                    case Types.BOOLEAN:
                        return typeof(System.Boolean);
                    case Types.LONGVARCHAR:
                    case Types.CHAR:
                    case Types.VARCHAR:
                    case Types.NVARCHAR:
                    case Types.NCHAR:
                    case Types.LONGNVARCHAR:
                    case Types.OTHER:
                        return typeof(System.String);
                    case Types.TIMESTAMP:
                        return typeof(System.DateTime);
                    case Types.BINARY:
                    case Types.VARBINARY:
                    case Types.LONGVARBINARY:
                    case Types.BLOB:
                        // Binary columns map to byte arrays, matching the arrays ToObject builds
                        // from hex or Base64 text.
                        return typeof(System.Byte[]);
                    default:
                        throw new ArgumentOutOfRangeException(string.Format("{0} 型はサポートされていません。", this.Type));
                }
            }
        }

        /// <summary>
        /// 指定したフィールドの値を文字列から適切な型のオブジェクトに変換して返します。
        /// </summary>
        /// <param name="fieldValue">フィールドの値</param>
        /// <param name="isLegacyDatabase">Ⅹシリーズ以前製品のデータならば true</param>
        /// <returns>変換後のフィールド値</returns>
        /// <exception cref="System.ArgumentNullException">fieldValue が null の場合</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">Type または fieldValue の値として無効な場合</exception>
        public object ToObject(FieldValue fieldValue, bool isLegacyDatabase)
        {
            if (fieldValue == null)
            {
                throw new ArgumentNullException("fieldValue");
            }

            // A database null is signalled by IsDbNull rather than by the text, and returns
            // DBNull.Value before any conversion is tried.
            if (fieldValue.IsDbNull)
            {
                return DBNull.Value;
            }

            // The null-to-empty fallback is used by the boolean, text, timestamp and binary cases;
            // the numeric cases read fieldValue.Value directly.
            var value = fieldValue.Value ?? string.Empty;
            switch (this.Type)
            {
                case Types.SMALLINT:
                    return Convert.ToInt16(fieldValue.Value);
                case Types.INTEGER:
                    return Convert.ToInt32(fieldValue.Value);
                case Types.BIGINT:
                    return Convert.ToInt64(fieldValue.Value);
                case Types.FLOAT:
                case Types.REAL:
                    // Invariant culture fixes '.' as the decimal separator, so "1.5" yields 1.5
                    // even when the thread culture writes decimals with commas.
                    return Convert.ToSingle(fieldValue.Value, CultureInfo.InvariantCulture);
                case Types.DOUBLE:
                    return Convert.ToDouble(fieldValue.Value, CultureInfo.InvariantCulture);
                case Types.NUMERIC:
                case Types.DECIMAL:
                    return Convert.ToDecimal(fieldValue.Value, CultureInfo.InvariantCulture);
                case Types.BIT:
                case Types.BOOLEAN:
                    // Convert.ToBoolean accepts "True" or "False" in any letter case; other text,
                    // including "", throws FormatException.
                    return Convert.ToBoolean(value);
                case Types.LONGVARCHAR:
                case Types.CHAR:
                case Types.VARCHAR:
                case Types.NVARCHAR:
                case Types.NCHAR:
                case Types.LONGNVARCHAR:
                case Types.OTHER:
                    // Text types return the string itself, so a null Value comes back as "".
                    return value;
                case Types.TIMESTAMP:
                    // Invariant format info makes the parse independent of the thread culture's
                    // date order.
                    return Convert.ToDateTime(value, DateTimeFormatInfo.InvariantInfo);
                case Types.BINARY:
                case Types.VARBINARY:
                case Types.LONGVARBINARY:
                case Types.BLOB:
                    // Ⅹ以前はBase64エンコードされてない置き換え方法でエンコードされていたので
                    if (isLegacyDatabase)
                    {
                        // Legacy data holds two hex digits per byte, so an odd length can't be
                        // split into whole bytes; "ABC" throws here.
                        if ((value.Length % 2) != 0)
                        {
                            throw new ArgumentOutOfRangeException(string.Format("Ⅹシリーズ以前製品の {0} 値の文字列長は2の倍数である必要があります。", this.Type));
                        }
                        // Each pair is read in base 16: "0AFF" has length 4, giving pairs "0A" and
                        // "FF" and bytes {10, 255}; a non-hex pair makes Convert.ToByte throw
                        // FormatException, and "" gives an empty array.
                        return Enumerable.Range(0, value.Length / 2)
                            .Select(i => Convert.ToByte(value.Substring(i * 2, 2), 16))
                            .ToArray();
                    }
                    // Current data is Base64: "AAE=" decodes to {0, 1}, and "" to an empty array.
                    return Convert.FromBase64String(value);
                default:
                    throw new ArgumentOutOfRangeException(string.Format("{0} 型はサポートされていません。", this.Type));
            }
        }

        /// <summary>
        /// 指定した文字列を解析し、スキーマ情報を変換して返します。
        /// </summary>
        /// <param name="value">CSV形式の文字列</param>
        /// <returns>フィールド情報の配列</returns>
        /// <exception cref="System.ArgumentNullException">value が null または空の場合</exception>
        /// <exception cref="System.FormatException">value の形式が不正な場合</exception>
        /// <exception cref="System.FormatException">value のフィールド型サポート外であった場合</exception>
        public static FieldInfo[] Parse(string value)
        {
            // Null and empty input are both rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            // The CSV is a flat comma-separated list with no quoting, so a comma inside a name
            // shifts every later item and usually breaks the multiple-of-four check.
            var items = value.Split(',');
            // Each column takes four items: eight items give two columns, while "a,b,c" throws.
            if ((items.Length % 4) != 0)
            {
                throw new FormatException("スキーマ情報CSVの形式が不正です。列数が 4 の倍数である必要があります。");
            }

            int columnCount = items.Length / 4;
            var columns = new FieldInfo[columnCount];
            for (int i = 0; i < columnCount; i++)
            {
                int j = i * 4;
                string tableName = items[j].Trim();
                string name = items[j + 1].Trim();
                // The third item is the numeric java.sql.Types code; the fourth item of each group
                // is never read.
                string typeString = items[j + 2].Trim();
                int type;
                // TryParse rejects non-numeric codes such as "INT"; a numeric code is cast even
                // when it names no listed type, and is only checked when DbType, ObjectType or
                // ToObject is later used.
                if (!int.TryParse(typeString, out type))
                {
                    throw new FormatException("スキーマ情報CSVの形式が不正です。(java.sql.Types = " + typeString + ")");
                }

                try
                {
                    // For "T,ID,4,x" this builds FieldInfo("T", "ID", INTEGER), since 4 is the
                    // JDBC code for INTEGER.
                    var column = new FieldInfo(tableName, name, (Types)type);
                    columns[i] = column;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    throw new FormatException("スキーマ情報CSVの形式が不正です。" + ex.Message);
                }
            }
            // Columns come back in CSV order, one per group of four items.
            return columns;
        }
    }

}
