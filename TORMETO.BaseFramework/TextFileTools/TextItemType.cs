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

        #region 別名

        /// <summary>Integer の別名。</summary>
        Int = Integer,

        /// <summary>Integer の別名。</summary>
        Number = Integer,

        /// <summary>Integer の別名。</summary>
        INT = Integer,

        /// <summary>Integer の別名。</summary>
        Numric = Integer,

        /// <summary>Integer の別名。</summary>
        NUMBER = Integer,

        /// <summary>Integer の別名。</summary>
        _Integer = Integer,

        /// <summary>Integer の別名。</summary>
        NUMERIC = Integer,

        /// <summary>String の別名。</summary>
        Text = String,

        /// <summary>Integer の別名。</summary>
        International = Integer,

        /// <summary>String の別名。</summary>
        STRING = String,

        /// <summary>Integer の別名。</summary>
        Numeric = Integer,

        /// <summary>String の別名。</summary>
        ALPHA_NUMERIC = String,

        /// <summary>Decimal の別名。</summary>
        Currency = Decimal,

        /// <summary>String の別名。</summary>
        AlphabetNumber = String,

        /// <summary>String の別名。</summary>
        _AlphabetNumber = String,

        /// <summary>FixedString の別名。</summary>
        STRING_FIX = FixedString,

        /// <summary>FixedString の別名。</summary>
        PaddingRightSpaceString = FixedString,

        /// <summary>String の別名。</summary>
        ALF = String,

        /// <summary>String の別名。</summary>
        Char = String,

        /// <summary>Decimal の別名。</summary>
        DECIMAL = Decimal,

        /// <summary>Decimal の別名。</summary>
        _CurrencyDecimal = Decimal,

        /// <summary>String の別名。</summary>
        VarString = String,

        /// <summary>Decimal の別名。</summary>
        SIGNED_NUMERIC = Decimal,

        /// <summary>Short の別名。</summary>
        SHORT = Short,

        /// <summary>Decimal の別名。</summary>
        Money = Decimal,

        #endregion
    }
}
