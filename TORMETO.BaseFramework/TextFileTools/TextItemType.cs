using System;

namespace TORMETO.BaseFramework.TextFileTools
{
    /// <summary>
    /// テキストファイルの項目の型を表します。
    /// </summary>
    public enum TextItemType
    {
        #region 値

        /// <summary>文字列</summary>
        String = 0,

        /// <summary>固定長文字列 (右の空白は読み込みで取り除きます)</summary>
        FixedString = 1,

        /// <summary>short</summary>
        Short = 2,

        /// <summary>int (列挙型の値も書けます)</summary>
        Integer = 3,

        /// <summary>decimal</summary>
        Decimal = 4,

        /// <summary>列挙型 (文字列で書きます)</summary>
        Enum = 5,

        /// <summary>日時</summary>
        DateTime = 7,

        #endregion
    }
}
