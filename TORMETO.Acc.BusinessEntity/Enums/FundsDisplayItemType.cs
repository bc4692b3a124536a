/*
 * Defines an int enum of eight members numbered 0 to 7 alphabetically, so Account is the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FundsDisplayItemType の区分です。</summary>
    public enum FundsDisplayItemType
    {
        Account = 0,
        Cash = 1,
        FixedValueRow = 2,
        InputFreeRow = 3,
        InsertItem = 4,
        Itemize = 5,
        Title = 6,
        Total = 7,
    }
}
