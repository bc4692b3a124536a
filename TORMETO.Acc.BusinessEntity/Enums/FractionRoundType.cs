/*
 * Defines an int enum of three members numbered 0 to 2, plus Roundoff, an alias of RoundOff, so
 * both names parse and compare as 1.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FractionRoundType の区分です。</summary>
    public enum FractionRoundType
    {
        RoundDown = 0,
        RoundOff = 1,
        RoundUp = 2,

        #region 別名

        /// <summary>RoundOff の別名（このリポジトリの外の呼び出し元が使う名前）。</summary>
        Roundoff = RoundOff,

        #endregion
    }
}
