/*
 * After a successful Open, reads a tab-separated file one line at a time and turns each line into
 * TextItem objects in schema order. Missing columns become empty strings, and space trimming is
 * optional per schema. ReadLine never rejects a line; ValidateLine checks the last line
 * separately, requiring an exact column count and text that parses as each item's type.
 */
using System.Collections.Generic;
using System.IO;

namespace TORMETO.BaseFramework.TextFileTools
{
    /// <summary>
    /// 区切り文字で列を分けたテキストファイルを 1 行ずつ読み込みます。
    /// </summary>
    public class TextFileReader : TextFileBase
    {
        #region フィールド

        private StreamReader m_Reader;
        /// <summary>
        /// Split columns of the last line; null before the first read and after the end of the
        /// file.
        /// </summary>
        private string[] m_Columns;
        private readonly List<TextItem> m_Items = new List<TextItem>();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// ファイルと文字コードを指定して作成します。
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        /// <param name="encodingType">文字コード</param>
        public TextFileReader(string path, TextEncodingType encodingType)
            : base(path, encodingType)
        {
        }

        #endregion

        #region プロパティ

        /// <summary>最後に読み込んだ行の項目 (Schemas の順) を取得します。</summary>
        public List<TextItem> Items
        {
            get { return m_Items; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ファイルを開きます。
        /// </summary>
        /// <returns>開けた場合 true</returns>
        public bool Open()
        {
            // A missing file or folder (both IOException) or denied access returns false; other
            // failures still throw.
            try
            {
                m_Reader = new StreamReader(Path, Encoding);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// 次の行を読み込みます。
        /// </summary>
        /// <returns>行があった場合 true、ファイルの終わりなら false</returns>
        public bool ReadLine()
        {
            // Cleared first, so after the end of the file Items is empty instead of holding the
            // previous line.
            m_Items.Clear();
            string line = m_Reader.ReadLine();
            if (line == null)
            {
                m_Columns = null;
                return false;
            }
            m_Columns = line.Split(SeparatorChar);
            foreach (TextItemSchema schema in Schemas)
            {
                int column = GetColumn(schema);
                // A short line is not an error here; with three schemas, a two-column line gives a
                // third item with empty text.
                string text = column < m_Columns.Length ? m_Columns[column] : string.Empty;
                // Only space characters are trimmed, and ValidateLine checks the trimmed text.
                if (schema.TrimStartSpace)
                {
                    text = text.TrimStart(' ');
                }
                if (schema.TrimEndSpace)
                {
                    text = text.TrimEnd(' ');
                }
                m_Items.Add(new TextItem(schema, text));
            }
            return true;
        }

        /// <summary>
        /// 最後に読み込んだ行の列の数と、各項目が型として正しいことを検証します。
        /// </summary>
        /// <returns>正しい場合 true</returns>
        public bool ValidateLine()
        {
            // Extra or missing columns fail; an empty line splits into one column, so it passes
            // this check only with exactly one schema.
            if (m_Columns == null || m_Columns.Length != Schemas.Count)
            {
                return false;
            }
            return m_Items.TrueForAll(item => IsValid(item.Schema.ItemType, item.Text));
        }

        /// <summary>
        /// ファイルを閉じます。
        /// </summary>
        public override void Close()
        {
            // Setting the reader to null makes a second Close or Dispose do nothing.
            if (m_Reader != null)
            {
                m_Reader.Dispose();
                m_Reader = null;
            }
        }

        #endregion
    }
}
