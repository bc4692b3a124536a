/*
 * Shared base for data readers that keep the current row as an object array. Subclasses fill
 * CurrentValues in Read and supply FieldCount, GetName and GetFieldType, and every accessor here
 * reads through GetValue or that array. Typed getters use Convert, so text values such as
 * BulkCopyOutReader's are parsed on demand. A DBNull value makes these getters throw
 * InvalidCastException, so check IsDBNull first.
 */
namespace TORMETO.SaasClient2
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;

    /// <summary>
    /// 現在行の値を配列で持つデータリーダーの共通部分です。
    /// </summary>
    public abstract class RowDataReader : DbDataReader
    {
        /// <summary>
        /// 現在行の値 (NULL は DBNull.Value) を取得または設定します。
        /// </summary>
        protected object[] CurrentValues { get; set; }

        public override int Depth => 0;

        public override object this[int ordinal] => this.GetValue(ordinal);

        public override object this[string name] => this.GetValue(this.GetOrdinal(name));

        public override object GetValue(int ordinal)
        {
            // CurrentValues stays null until a subclass sets it in Read, and BulkCopyOutReader
            // resets it to null at end of input.
            if (this.CurrentValues == null) {
                throw new InvalidOperationException("現在行がありません。");
            }
            return this.CurrentValues[ordinal];
        }

        public override int GetValues(object[] values)
        {
            // Copies at most FieldCount values straight from CurrentValues; a 3-slot array on a
            // 5-column row gets 3 values and returns 3.
            var count = Math.Min(values.Length, this.FieldCount);
            Array.Copy(this.CurrentValues, values, count);
            return count;
        }

        public override int GetOrdinal(string name)
        {
            for (var i = 0; i < this.FieldCount; i++) {
                // Names are compared case-insensitively and the first match wins; an unknown name
                // throws IndexOutOfRangeException.
                if (string.Equals(this.GetName(i), name, StringComparison.OrdinalIgnoreCase)) {
                    return i;
                }
            }
            throw new IndexOutOfRangeException(name);
        }

        public override bool IsDBNull(int ordinal) => this.GetValue(ordinal) is DBNull;

        public override bool GetBoolean(int ordinal) => Convert.ToBoolean(this.GetValue(ordinal));

        public override byte GetByte(int ordinal) => Convert.ToByte(this.GetValue(ordinal));

        public override char GetChar(int ordinal) => Convert.ToChar(this.GetValue(ordinal));

        /// <summary>
        /// Date text is parsed with the current culture. The decimal, double and float getters
        /// below use the invariant culture, so 1.5 parses the same on every machine.
        /// </summary>
        public override DateTime GetDateTime(int ordinal) => Convert.ToDateTime(this.GetValue(ordinal));

        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(this.GetValue(ordinal), CultureInfo.InvariantCulture);

        public override double GetDouble(int ordinal) => Convert.ToDouble(this.GetValue(ordinal), CultureInfo.InvariantCulture);

        public override float GetFloat(int ordinal) => Convert.ToSingle(this.GetValue(ordinal), CultureInfo.InvariantCulture);

        /// <summary>
        /// The value is read as a string and parsed, so a stored Guid object would fail the string
        /// cast.
        /// </summary>
        public override Guid GetGuid(int ordinal) => new Guid(this.GetString(ordinal));

        public override short GetInt16(int ordinal) => Convert.ToInt16(this.GetValue(ordinal));

        public override int GetInt32(int ordinal) => Convert.ToInt32(this.GetValue(ordinal));

        public override long GetInt64(int ordinal) => Convert.ToInt64(this.GetValue(ordinal));

        public override string GetString(int ordinal) => (string)this.GetValue(ordinal);

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            // The value must already be a byte array; string values fail this cast.
            var data = (byte[])this.GetValue(ordinal);
            // A null buffer asks only for the total length.
            if (buffer == null) {
                return data.Length;
            }
            // Copies from dataOffset up to length bytes: with 10 bytes, offset 8 and length 5,
            // only 2 are copied; an offset equal to the data length copies 0.
            var count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            Array.Copy(data, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            var data = this.GetString(ordinal);
            if (buffer == null) {
                return data.Length;
            }
            // Same clamping as GetBytes, applied to the characters of the string value.
            var count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            data.CopyTo((int)dataOffset, buffer, bufferOffset, count);
            return count;
        }

        /// <summary>
        /// DbEnumerator advances the reader with Read, so enumerating consumes rows.
        /// </summary>
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        public override DataTable GetSchemaTable()
        {
            // The schema table has only column name, ordinal and data type columns.
            var table = new DataTable("SchemaTable");
            table.Columns.Add("ColumnName", typeof(string));
            table.Columns.Add("ColumnOrdinal", typeof(int));
            table.Columns.Add("DataType", typeof(Type));
            for (var i = 0; i < this.FieldCount; i++) {
                table.Rows.Add(this.GetName(i), i, this.GetFieldType(i));
            }
            return table;
        }
    }
}
