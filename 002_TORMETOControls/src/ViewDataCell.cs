/*
 * Holds one raw value for a table view cell and turns it into display text according to a cell
 * schema. The virtual ToString picks a conversion by the schema's cell type: an index lookup for
 * integer item selects, and IntDate or IntTime formatting for dates and times. For money and
 * number cells it checks the digit count of the integer part against the schema limits. When that
 * count is too long, it formats a run of '#' characters instead of the value. All other cases fall
 * through to a composite format that uses the schema's format string or the given body style's.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>
    /// テーブルビューに表示するデータオブジェクトのセルを格納するクラスです。他のデータソースを使って簡易テーブルビューを
    /// 作成する場合は継承してください。
    /// </summary>
    public class ViewDataCell
    {
        /// <summary>
        /// Null means no value; Clear sets it back to null.
        /// </summary>
        private object m_Value;

        /// <summary>
        /// ViewDataCell クラスの新しいインスタンスを初期化します。
        /// </summary>
        public ViewDataCell()
        {
        }

        /// <summary>
        /// ViewDataCell クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="cellValue"></param>
        public ViewDataCell(object cellValue)
        {
            m_Value = cellValue;
        }

        /// <summary>
        /// 他の ViewDataCell オブジェクトに現在の ViewDataCell オブジェクトの内容をコピーします。
        /// </summary>
        /// <param name="dataCell">上書きコピーする ViewDataCell オブジェクトへの参照を指定します。</param>
        public void CopyTo(ViewDataCell dataCell)
        {
            // Copies the reference held in Value, so both cells then point to the same object.
            dataCell.m_Value = this.m_Value;
        }


        /// <summary>
        /// セルのオブジェクト値を取得/設定します。
        /// </summary>
        public object Value
        {
            get
            {
                return this.m_Value;
            }
            set
            {
                this.m_Value = value;
            }
        }

        /// <summary>
        /// セルのオブジェクト値を表示用の文字列に変換します。
        /// </summary>
        ///
        /// <param name="cellSchema">セルの描画に使用するスキーマを指定します。</param>
        /// <param name="useDefaultValue">データソースの値が取得できない場合にセルの初期値を表示するどうかを示す値を指定します。</param>
        /// 
        /// <returns>セルの値を表示するための文字列を返します。</returns>
        public virtual string ToString(TormetoCell cellSchema, TormetoCellStyle bodyCellStyle, bool useDefaultValue)
        {
            object cellValue = this.Value;
            // The schema default stands in only when the value is null and useDefaultValue is
            // true; if the value is still null after that, the text is null.
            if (cellValue == null && useDefaultValue && cellSchema.DefaultValue != null)
            {
                cellValue = cellSchema.DefaultValue;
            }
            if (cellValue == null)
            {
                return null;
            }

            string fmt;
            // Integer item selects show the item at the stored index; a non-int value or an index
            // outside SelectItems gives null, for example 3 with three items.
            if (cellSchema.Type == CellType.ItemSelect && cellSchema.TableType == typeof(int))
            {
                if (cellSchema.SelectItems != null && cellValue is int)
                {
                    int index = (int)cellValue;
                    if (0 <= index && index < cellSchema.SelectItems.Length)
                    {
                        return cellSchema.SelectItems[(int)cellValue].ToString();
                    }
                }
                return null;
            }
            else
            if (cellSchema.Type == CellType.Date)
            {
                // Date cells accept an IntDate or an int, which is converted to IntDate; any other
                // type gives null.
                if (cellValue is IntDate || cellValue is int)
                {
                    TormetoCellStyle cellStyle = cellSchema.CellStyle;
                    IFormatProvider formatProvider = cellStyle.FormatProvider;
                    IntDate intDate;
                    if (cellValue is IntDate)
                    {
                        intDate = (IntDate)cellValue;
                    }
                    else
                    {
                        intDate = (IntDate)(int)cellValue;
                    }
                    // A style without a provider falls back to invariant-culture formatting.
                    if (formatProvider == null)
                    {
                        formatProvider = DateTimeFormatInfo.InvariantInfo;
                    }
                    // A style beginning with "{0" is a composite format and goes through
                    // string.Format; otherwise, and always for IntDate.Empty, the style goes to
                    // IntDate.ToString.
                    if (intDate != IntDate.Empty && cellStyle.FormatStyle.StartsWith("{0"))
                    {
                        return string.Format(formatProvider, cellStyle.FormatStyle, intDate);
                    }
                    else
                    {
                        return intDate.ToString(cellStyle.FormatStyle, formatProvider);
                    }
                }
                return null;
            }
            else
            if (cellSchema.Type == CellType.Time)
            {
                if (cellValue is IntTime)
                {
                    // Time cells take only IntTime values, formatted with the schema style and no
                    // provider.
                    return ((IntTime)cellValue).ToString(cellSchema.CellStyle.FormatStyle);
                }
                return null;
            }
            else
            if (cellSchema.Type == CellType.Term)
            {
                if (cellValue is int)
                {
                    // Term cells take only int values.
                    return string.Format(cellSchema.CellStyle.FormatProvider, cellSchema.CellStyle.FormatStyle, cellValue);
                }
                return null;
            }
            else
            if (cellSchema.Type == CellType.Money)
            {
                // Money cells take only decimal; a decimal within the limits falls through to the
                // general format at the end.
                if (cellValue is decimal)
                {
                    double integerNum = this.GetIntegerNumber((decimal)cellValue);
                    // Example: with LimitLength 5, the value 123456.78 has a six-digit integer
                    // part, so the cell shows '#' characters instead of the number.
                    if(IsLimitLengthOver(cellSchema, integerNum))
                    {
                        string sharpPlus = GetSharpText(cellSchema, cellSchema.LimitLength, cellSchema.DecimalDigit, false);
                        return string.Format(cellSchema.CellStyle.FormatProvider, cellSchema.CellStyle.FormatStyle, sharpPlus);
                    }
                    else
                    if (IsMinusLimitLengthOver(cellSchema, integerNum))
                    {
                        string sharpMinus = GetSharpText(cellSchema, cellSchema.MinusLimitLength, cellSchema.DecimalDigit, true);
                        return string.Format(cellSchema.CellStyle.FormatProvider, cellSchema.CellStyle.FormatStyle, sharpMinus);
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            if (cellSchema.Type == CellType.Number)
            {
                // Number cells take decimal, float, string or int; any other type gives null.
                if(!(cellValue is decimal) && !(cellValue is float) && !(cellValue is string) && !(cellValue is int))
                {
                    return null;
                }

                double integerNum = 0;
                if(cellValue is int)
                {
                    integerNum = (int)cellValue;
                }
                else
                if(cellValue is decimal)
                {
                    integerNum = this.GetIntegerNumber((decimal)cellValue); // super bad.. なんでcellValueに小数入れる奴がいるの？
                }
                else 
                if (cellValue is float)
                {
                    float value = (float)cellValue;
                    // Truncates toward zero, as GetIntegerNumber does for decimals.
                    integerNum = value >= 0 ? Math.Floor(value) : Math.Ceiling(value);
                }                
                else
                if (cellValue is string)
                {
                    string stringValue = (string)cellValue;
                    if (string.IsNullOrEmpty(stringValue))
                    {
                        return null;
                    }
                    decimal decimalValue = new decimal();
                    // A string that does not parse leaves the integer part at 0, which never
                    // exceeds a limit, so the raw string goes to the general format.
                    if(decimal.TryParse(stringValue, out decimalValue))
                    {
                        integerNum = this.GetIntegerNumber(decimalValue);
                    }
                }
                if (IsLimitLengthOver(cellSchema, integerNum))
                {
                    string sharpPlus = GetSharpText(cellSchema, cellSchema.LimitLength, cellSchema.DecimalDigit, false);
                    return string.Format(cellSchema.CellStyle.FormatProvider, cellSchema.CellStyle.FormatStyle, sharpPlus);
                }
                else
                if (IsMinusLimitLengthOver(cellSchema, integerNum))
                {
                    string sharpMinus = GetSharpText(cellSchema, cellSchema.MinusLimitLength, cellSchema.DecimalDigit, true);
                    return string.Format(cellSchema.CellStyle.FormatProvider, cellSchema.CellStyle.FormatStyle, sharpMinus);
                }
            }

            // General path: a body style, when given, overrides only the format string, and the
            // provider still comes from the schema style.
            fmt = cellSchema.CellStyle.FormatStyle;
            if (bodyCellStyle != null)
            {
                fmt = bodyCellStyle.FormatStyle;
            }
            return string.Format(cellSchema.CellStyle.FormatProvider, fmt, cellValue);
        }

        /// <summary>
        /// Integer part truncated toward zero: 12.9 gives 12 and -12.9 gives -12.
        /// </summary>
        private double GetIntegerNumber(decimal cellValue)
        {
            double integerNum;
            if (cellValue >= 0)
            {
                integerNum = (double)Math.Floor(cellValue);
            }
            else
            {
                integerNum = (double)(double)Math.Ceiling(cellValue);
            }
            return integerNum;
        }

        /// <summary>
        /// スキーマの定義的に現在のセルの値が表示してもよい桁数を上回っていないか判定
        /// </summary>
        /// <param name="cellSchema">スキーマ</param>
        /// <param name="result">セルの値(整数のみ)</param>
        /// <returns>上回っていたらtrue</returns>
        static private bool IsLimitLengthOver(TormetoCell cellSchema, double result)
        {
            // Only positive values with a positive limit are checked; zero or a non-positive limit
            // never counts as over.
            if (result <= 0 || cellSchema.LimitLength <= 0)
            {
                return false;
            }

            // Digit count from the base-10 logarithm: 99999 gives 4 + 1 = 5 digits and 100000
            // gives 6, which exceeds a limit of 5.
            int currentLength = (int)Math.Log10(result) + 1;
            return cellSchema.LimitLength < currentLength;
        }

        /// <summary>
        /// スキーマの定義的に現在のセルの値がマイナスで表示してもよい桁数を上回っていないか判定
        /// </summary>
        /// <param name="cellSchema">スキーマ</param>
        /// <param name="result">セルの値(整数のみ)</param>
        /// <returns>上回っていたらtrue</returns>
        static private bool IsMinusLimitLengthOver(TormetoCell cellSchema, double result)
        {
            // Mirror check for negative values against MinusLimitLength, measured on the absolute
            // value.
            if (result >= 0 || cellSchema.MinusLimitLength <= 0)
            {
                return false;
            }

            result = result * -1;

            int currentLength = (int)Math.Log10(result) + 1;
            return cellSchema.MinusLimitLength < currentLength;
        }

        /// <summary>
        /// スキーマの定義に基づき、引数に設定した桁数分の「#」を作る。数値の桁数止めしたものを表示するときに使う。
        /// </summary>
        /// <param name="cellSchema">スキーマ定義</param>
        /// <param name="limitLength">桁数</param>
        /// <param name="decimalDigitLength">小数桁数</param>
        /// <returns>変更後の文字列</returns>
        static private string GetSharpText(TormetoCell cellSchema, short limitLength, short decimalDigitLength, bool isMinus)
        {
            int length = limitLength;

            // 3桁ごとのコンマの分の桁を追加
            if (cellSchema.FormatComma && length > 3)
            {
                // Adds one character per thousands separator: 7 digits add 2, 6 digits add 1
                // because the division is exact, and 4 digits add 1.
                length = length + ((length % 3) > 0 ? length / 3 : (length / 3) - 1);
            }

            // 小数分の桁を追加
            if (decimalDigitLength > 0)
            {
                // Adds the decimal digits plus one for the decimal point: limit 5 with 2 decimals
                // and commas gives 5 + 1 + 3 = 9 characters.
                length = length + decimalDigitLength + 1;
            }

            // When the positive and negative limits are equal and positive, no extra character is
            // added for the minus sign.
            bool isEqualLimit = cellSchema.LimitLength > 0 && cellSchema.LimitLength == cellSchema.MinusLimitLength;
            // マイナス符号分の桁を追加
            if (isMinus && !isEqualLimit)
            {
                length = length + 1;
            }

            // PadLeft on an empty string yields exactly length '#' characters.
            return string.Empty.PadLeft(length, '#');
        }

        /// <summary>
        /// 継承クラスで実装する場合でも基本実装を必ず実行してください。
        /// </summary>
        public void Clear()
        {
            // After this, ToString returns the schema default or null.
            this.m_Value = null;
        }
    }
}
