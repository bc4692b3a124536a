/*
 * Writes delimiter-separated text rows to a file, one row per call, using the path, encoding,
 * schemas and separator that the base class holds. The caller must call Open first, then set a
 * row's columns with AddItem and write that row with WriteLine, and call Close at the end. Each
 * AddItem fills one slot of a row buffer at the index GetColumn gives for the schema. WriteLine
 * turns unset slots into empty strings, joins the slots with the separator and then clears the
 * buffer. Numbers are formatted with the invariant culture, so the output does not depend on the
 * machine's locale.
 */
using System.Globalization;
using System.IO;

namespace TORMETO.BaseFramework.TextFileTools
{
    /// <summary>
    /// 区切り文字で列を分けたテキストファイルを 1 行ずつ書き込みます。
    /// </summary>
    public class TextFileWriter : TextFileBase
    {
        #region フィールド

        /// <summary>
        /// Stays null until Open succeeds and becomes null again after Close; WriteLine needs it to
        /// be open.
        /// </summary>
        private StreamWriter m_Writer;
        /// <summary>
        /// Holds the current row. It is created on the first AddItem of a row and reset to null by
        /// WriteLine, so no values carry over into the next row.
        /// </summary>
        private string[] m_Columns;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// ファイルと文字コードを指定して作成します。
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        /// <param name="encodingType">文字コード</param>
        public TextFileWriter(string path, TextEncodingType encodingType)
            : base(path, encodingType)
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ファイルを作成して開きます。
        /// </summary>
        /// <returns>開けた場合 true</returns>
        public bool Open()
        {
            try
            {
                // Passing false for append means an existing file is truncated and rewritten.
                m_Writer = new StreamWriter(Path, false, Encoding);
                return true;
            }
            catch (IOException)
            {
                // File errors are reported as false; exceptions of other types are not caught and
                // reach the caller.
                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>文字列の項目を設定します。</summary>
        /// <param name="schema">項目の定義</param>
        /// <param name="value">値</param>
        public void AddItem(TextItemSchema schema, string value)
        {
            if (m_Columns == null)
            {
                // The buffer is sized from Schemas.Count, so GetColumn must return an index from 0
                // to Count-1; any other index throws IndexOutOfRangeException.
                m_Columns = new string[Schemas.Count];
            }
            // Null is stored as an empty string. Setting the same schema twice in one row keeps
            // only the last value.
            m_Columns[GetColumn(schema)] = value ?? string.Empty;
        }

        /// <summary>short の項目を設定します。</summary>
        /// <param name="schema">項目の定義</param>
        /// <param name="value">値</param>
        public void AddItem(TextItemSchema schema, short value)
        {
            // With the invariant culture, a decimal of 1234.5 is written as "1234.5" even where
            // the current culture uses a comma as the decimal mark.
            AddItem(schema, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>int の項目を設定します。</summary>
        /// <param name="schema">項目の定義</param>
        /// <param name="value">値</param>
        public void AddItem(TextItemSchema schema, int value)
        {
            AddItem(schema, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>decimal の項目を設定します。</summary>
        /// <param name="schema">項目の定義</param>
        /// <param name="value">値</param>
        public void AddItem(TextItemSchema schema, decimal value)
        {
            AddItem(schema, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 設定した項目を 1 行として書き込みます。区切り文字か改行を含む項目があれば書き込まずに false を返します。
        /// </summary>
        /// <returns>書き込めた場合 true</returns>
        public bool WriteLine()
        {
            // If no AddItem came before this call, the row is all empty columns; three schemas
            // give a line that holds only two separators.
            string[] columns = m_Columns ?? new string[Schemas.Count];
            // The buffer is cleared before the checks run, so a row that is rejected is also
            // dropped, and the next row starts empty.
            m_Columns = null;
            for (int i = 0; i < columns.Length; i++)
            {
                columns[i] = columns[i] ?? string.Empty;
                // Columns are written without quoting, so a separator, CR or LF inside a value
                // would shift columns or split the row. Such a row is refused and nothing is
                // written.
                if (columns[i].IndexOfAny(new[] { SeparatorChar, '\r', '\n' }) >= 0)
                {
                    return false;
                }
            }
            try
            {
                // For example, the columns "A", "" and "3" with separator s are written as As s3
                // in sequence, that is "A" + s + s + "3", followed by a newline.
                m_Writer.WriteLine(string.Join(SeparatorChar.ToString(), columns));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// ファイルを閉じます。
        /// </summary>
        public override void Close()
        {
            // After the first call the writer is null, so later calls do nothing.
            if (m_Writer != null)
            {
                m_Writer.Dispose();
                m_Writer = null;
            }
        }

        #endregion
    }
}
