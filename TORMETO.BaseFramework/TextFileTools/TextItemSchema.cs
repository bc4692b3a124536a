namespace TORMETO.BaseFramework.TextFileTools
{
    /// <summary>
    /// テキストファイルの 1 項目 (列) の定義です。
    /// </summary>
    public class TextItemSchema
    {
        #region コンストラクタ

        /// <summary>
        /// 項目名と型を指定して作成します。列番号は TextFileReader/Writer の Schemas に追加した順です。
        /// </summary>
        /// <param name="itemName">項目名</param>
        /// <param name="itemType">型</param>
        public TextItemSchema(string itemName, TextItemType itemType)
        {
            ItemName = itemName;
            ItemType = itemType;
            ColumnNumber = -1;
            TrimStartSpace = true;
            TrimEndSpace = true;
        }

        #endregion

        #region プロパティ

        /// <summary>項目名を取得します。</summary>
        public string ItemName { get; private set; }

        /// <summary>型を取得します。</summary>
        public TextItemType ItemType { get; private set; }

        /// <summary>記号 (項目を識別する名前) を取得または設定します。</summary>
        public string Symbol { get; set; }

        /// <summary>列番号 (1 から) を取得または設定します。0 以下なら Schemas の位置です。</summary>
        public int ColumnNumber { get; set; }

        /// <summary>読み込みで先頭の空白を取り除くかどうかを取得または設定します (既定は true)。</summary>
        public bool TrimStartSpace { get; set; }

        /// <summary>読み込みで末尾の空白を取り除くかどうかを取得または設定します (既定は true)。</summary>
        public bool TrimEndSpace { get; set; }

        #endregion
    }
}
