/*
 * Defines an int enum of four members numbered 0 to 3, with None as the default.
 */
using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>上期・下期の区分です。</summary>
    public enum HalfMode
    {
        #region 値

        None = 0,
        FirstHalf = 1,
        SecondHalf = 2,
        Rest = 3,

        #endregion
    }
}
