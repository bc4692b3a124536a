/*
 * Holds the fusen combo box's constants: two item captions in ItemText and four integer sizes in
 * Margin; as const fields, their values are compiled into each place that reads them.
 */
namespace TORMETO.Controls
{
    /// <summary>
    /// フセンコンボボックスの定義
    /// </summary>
    internal static class FusenComboBoxDefine
    {
        /// <summary>
        /// 項目の文字列
        /// </summary>
        public static class ItemText
        {
            public const string NoSpecified = "※指定なし";
            public const string NoFusen = "※フセンなし";
        }

        /// <summary>
        /// 余白・サイズ
        /// </summary>
        public static class Margin
        {
            public const int DropDownHeigth = 2;
            public const int FusenImage = 3;
            public const int CheckBoxSize = 15;
            public const int FusenDrawPointY = 1;
        }
    }
}
