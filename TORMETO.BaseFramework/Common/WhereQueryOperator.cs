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

        #region 別名

        /// <summary>In の別名。</summary>
        IN = In,

        /// <summary>Equal の別名。</summary>
        Equals = Equal,

        /// <summary>In の別名。</summary>
        MultiEqual = In,

        /// <summary>Equal の別名。</summary>
        LogicalEqual = Equal,

        /// <summary>Or の別名。</summary>
        OR = Or,

        /// <summary>In の別名。</summary>
        EqualIn = In,

        /// <summary>Equal の別名。</summary>
        EqualTo = Equal,

        /// <summary>NotEqual の別名。</summary>
        DifferentTo = NotEqual,

        /// <summary>Like の別名。</summary>
        Contains = Like,

        /// <summary>In の別名。</summary>
        Any = In,

        /// <summary>Or の別名。</summary>
        OrEqual = Or,

        /// <summary>Between の別名。</summary>
        OpenAndClose = Between,

        /// <summary>LessThan の別名。</summary>
        Less = LessThan,

        /// <summary>In の別名。</summary>
        InList = In,

        /// <summary>GreaterEqual の別名。</summary>
        GreaterThanOrEqual = GreaterEqual,

        /// <summary>Like の別名。</summary>
        AmbiguousOperator = Like,

        #endregion
    }
}
