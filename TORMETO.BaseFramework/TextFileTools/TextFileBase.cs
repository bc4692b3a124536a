/*
 * Shared base for tab-separated text files. It fixes the encoding to code page 932 at
 * construction, keeps the item schemas in a list whose order gives the default columns, and gives
 * subclasses column lookup and type checking. Dispose only calls the subclass's Close, so a using
 * block closes the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TORMETO.BaseFramework.TextFileTools
{
    /// <summary>
    /// 区切り文字で列を分けたテキストファイルの読み書きの共通部分です。
    /// </summary>
    public abstract class TextFileBase : IDisposable
    {
        #region フィールド

        private readonly List<TextItemSchema> m_Schemas = new List<TextItemSchema>();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// ファイルと文字コードを指定して作成します。
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        /// <param name="encodingType">文字コード</param>
        protected TextFileBase(string path, TextEncodingType encodingType)
        {
            Path = path;
            Encoding = GetEncoding(encodingType);
            Separator = TextFileSeparator.Tab;
        }

        #endregion

        #region プロパティ

        /// <summary>ファイルのパスを取得します。</summary>
        public string Path { get; private set; }

        /// <summary>文字コードを取得します。</summary>
        public Encoding Encoding { get; private set; }

        /// <summary>区切り文字を取得または設定します。</summary>
        public TextFileSeparator Separator { get; set; }

        /// <summary>項目の定義を取得します。</summary>
        public List<TextItemSchema> Schemas
        {
            get { return m_Schemas; }
        }

        /// <summary>区切り文字 (タブ) を取得します。</summary>
        protected char SeparatorChar
        {
            // TextFileReader splits each line on this character.
            get { return '\t'; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// ファイルを閉じます。
        /// </summary>
        public abstract void Close();

        /// <summary>
        /// ファイルを閉じます。
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// 項目の列番号を取得します。
        /// </summary>
        /// <param name="schema">項目の定義</param>
        /// <returns>列番号</returns>
        protected int GetColumn(TextItemSchema schema)
        {
            // A positive ColumnNumber is 1-based and takes priority; otherwise the schema's
            // position in Schemas is used. Example: ColumnNumber 3 gives index 2, and ColumnNumber
            // 0 on the second schema gives index 1.
            return schema.ColumnNumber > 0 ? schema.ColumnNumber - 1 : m_Schemas.IndexOf(schema);
        }

        /// <summary>
        /// 文字列が項目の型として正しいかどうかを返します。
        /// </summary>
        /// <param name="type">型</param>
        /// <param name="text">文字列</param>
        /// <returns>正しい場合 true</returns>
        protected static bool IsValid(TextItemType type, string text)
        {
            // Parsing uses the invariant culture, so results don't depend on regional settings,
            // and an empty string fails every numeric type.
            switch (type)
            {
                case TextItemType.Short:
                    short s;
                    // Surrounding whitespace and a leading sign are allowed; values outside
                    // -32768..32767 fail.
                    return short.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out s);
                case TextItemType.Integer:
                    int i;
                    return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i);
                case TextItemType.Decimal:
                    decimal d;
                    // The Number style also accepts a decimal point and thousands separators, as
                    // in 1,234.50.
                    return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out d);
                case TextItemType.DateTime:
                    DateTime t;
                    // An empty string counts as a valid date, unlike the numeric types.
                    return text.Length == 0 || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out t);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Called only from the constructor, so Encoding is fixed for the object's lifetime.
        /// </summary>
        private static Encoding GetEncoding(TextEncodingType encodingType)
        {
            // SjisClassic と ShiftJIS は同じ値です (Shift_JIS、コードページ 932)。
            return Encoding.GetEncoding(932);
        }

        #endregion
    }
}
