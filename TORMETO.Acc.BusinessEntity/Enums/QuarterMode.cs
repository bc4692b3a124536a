/*
 * Gives quarter and period selection as plain values. First to Fourth equal their quarter numbers
 * 1 to 4, so casting to int gives the quarter.
 */
using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>四半期の区分です。</summary>
    public enum QuarterMode
    {
        #region 値

        None = 0,
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Half = 5,
        Quarter = 6,

        #endregion
    }
}
