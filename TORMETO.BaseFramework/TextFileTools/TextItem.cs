namespace TORMETO.BaseFramework.TextFileTools
{
    /// <summary>
    /// テキストファイルから読み込んだ 1 項目の値です。
    /// </summary>
    public class TextItem
    {
        /// <summary>
        /// 定義と文字列を指定して作成します。
        /// </summary>
        /// <param name="schema">項目の定義</param>
        /// <param name="text">文字列</param>
        public TextItem(TextItemSchema schema, string text)
        {
            Schema = schema;
            Text = text;
        }

        /// <summary>項目の定義を取得します。</summary>
        public TextItemSchema Schema { get; private set; }

        /// <summary>文字列を取得します。</summary>
        public string Text { get; private set; }
    }
}
