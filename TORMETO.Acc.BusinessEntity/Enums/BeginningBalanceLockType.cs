/*
 * Declares BeginningBalanceLockType with three members numbered 0 to 2 in alphabetical order.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BeginningBalanceLockType の区分です。</summary>
    public enum BeginningBalanceLockType
    {
        BeginningBalance = 0,
        BeginningBalanceFC = 1,
        DateZan = 2,
    }
}
