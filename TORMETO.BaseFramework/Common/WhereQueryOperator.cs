using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 検索条件の比較演算子を表します。
    /// </summary>
    public enum WhereQueryOperator
    {
        #region 値

        /// <summary>指定なし</summary>
        None = 0,

        /// <summary>等しい</summary>
        Equal = 1,

        /// <summary>等しくない</summary>
        NotEqual = 2,

        /// <summary>いずれかに等しい</summary>
        In = 3,

        /// <summary>いずれにも等しくない</summary>
        NotIn = 4,

        /// <summary>部分一致</summary>
        Like = 5,

        /// <summary>範囲</summary>
        Between = 6,

        /// <summary>より小さい</summary>
        LessThan = 7,

        /// <summary>以下</summary>
        LessThanOrEqual = 8,

        /// <summary>より大きい</summary>
        GreaterThan = 9,

        /// <summary>以上</summary>
        GreaterEqual = 10,

        /// <summary>かつ</summary>
        And = 11,

        /// <summary>または</summary>
        Or = 12,

        #endregion
    }
}
