/*
 * Holds a value and an optional explicit DbType, and works out what is sent to the servlet.
 * Without an explicit type, DbType is inferred from the value's TypeCode. Unsigned and byte values
 * move to the next wider signed type, so byte goes to Int16, UInt16 to Int32, UInt32 to Int64 and
 * UInt64 to Decimal, and their whole range fits. ServletType maps DbType to a java.sql.Types code.
 * ServletValue turns the value into a JSON-ready form.
 */
namespace TORMETO.SaasClient2
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using java.sql;

    /// <summary>
    /// <see cref="Saas2Command"/> のパラメータです。
    /// </summary>
    public class Saas2Parameter : DbParameter
    {
        /// <summary>
        /// Null means the type is inferred from Value; ResetDbType goes back to that.
        /// </summary>
        private DbType? m_DbType;

        /// <summary>
        /// 型を指定しない場合は値の型から決めます。
        /// </summary>
        public override DbType DbType
        {
            get
            {
                if (this.m_DbType.HasValue) {
                    return this.m_DbType.Value;
                }
                var value = this.Value;
                // Checked before the TypeCode switch, because a byte array has TypeCode.Object and
                // would otherwise fall to DbType.Object.
                if (value is byte[]) {
                    return DbType.Binary;
                }
                // Null and DBNull are reported as String, but ServletType sends NULL for them
                // unless a type was set explicitly.
                switch (value == null || value is DBNull ? TypeCode.String : Type.GetTypeCode(value.GetType())) {
                    case TypeCode.Boolean: return DbType.Boolean;
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16: return DbType.Int16;
                    case TypeCode.UInt16:
                    case TypeCode.Int32: return DbType.Int32;
                    case TypeCode.UInt32:
                    case TypeCode.Int64: return DbType.Int64;
                    case TypeCode.UInt64:
                    case TypeCode.Decimal: return DbType.Decimal;
                    case TypeCode.Single: return DbType.Single;
                    case TypeCode.Double: return DbType.Double;
                    case TypeCode.DateTime: return DbType.DateTime;
                    case TypeCode.String:
                    case TypeCode.Char: return DbType.String;
                    // Types such as Guid, TimeSpan and DateTimeOffset land here and are sent as
                    // Types.OTHER with ServletValue's invariant string.
                    default: return DbType.Object;
                }
            }

            set
            {
                this.m_DbType = value;
            }
        }

        /// <summary>
        /// サーブレットへ送る java.sql.Types の型を取得します。型を指定せず値が NULL の場合は NULL (型はサーバーが決める) です。
        /// </summary>
        internal Types ServletType
        {
            get
            {
                // Only when no type was set explicitly; with an explicit DbType, a null value is
                // still sent with that type.
                if (!this.m_DbType.HasValue && (this.Value == null || this.Value is DBNull)) {
                    return Types.NULL;
                }
                switch (this.DbType) {
                    case DbType.Boolean: return Types.BOOLEAN;
                    case DbType.Byte:
                    case DbType.SByte:
                    case DbType.Int16: return Types.SMALLINT;
                    case DbType.UInt16:
                    case DbType.Int32: return Types.INTEGER;
                    case DbType.UInt32:
                    case DbType.Int64: return Types.BIGINT;
                    case DbType.UInt64:
                    case DbType.VarNumeric:
                    case DbType.Currency:
                    case DbType.Decimal: return Types.DECIMAL;
                    case DbType.Single: return Types.REAL;
                    case DbType.Double: return Types.DOUBLE;
                    // Date is sent as TIMESTAMP too, so the time part formatted by ServletValue is
                    // kept.
                    case DbType.Date:
                    case DbType.DateTime:
                    case DbType.DateTime2: return Types.TIMESTAMP;
                    case DbType.AnsiStringFixedLength:
                    case DbType.StringFixedLength: return Types.CHAR;
                    case DbType.AnsiString:
                    case DbType.String: return Types.VARCHAR;
                    case DbType.Binary: return Types.VARBINARY;
                    // Also covers Guid, Time, Xml, DateTimeOffset and Object.
                    default: return Types.OTHER;
                }
            }
        }

        /// <summary>
        /// JSON で送る値を取得します。NULL は null、バイナリは Base64、日時は "yyyy-MM-dd HH:mm:ss.fff" です。
        /// </summary>
        public object ServletValue
        {
            get
            {
                var value = this.Value;
                if (value == null || value is DBNull) {
                    return null;
                } else if (value is byte[]) {
                    return Convert.ToBase64String((byte[])value);
                } else if (value is DateTime) {
                    // Precision stops at milliseconds, and DateTimeKind is not recorded in the
                    // text.
                    return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                } else if (value is Enum) {
                    // An enum is sent as its underlying integer, so a member with value 2 goes out
                    // as 2, not as its name.
                    return Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
                } else if (value is string || value is bool || value is decimal || value is double || value is float || value.GetType().IsPrimitive) {
                    return value;
                }
                // Everything else, such as Guid or TimeSpan, is sent as invariant-culture text.
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        public override object Value { get; set; }

        public override void ResetDbType()
        {
            this.m_DbType = null;
        }
    }
}
