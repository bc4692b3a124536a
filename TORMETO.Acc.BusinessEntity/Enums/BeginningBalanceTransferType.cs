/*
 * Declares BeginningBalanceTransferType with two members, Bu as 0 and Hojo as 1.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BeginningBalanceTransferType の区分です。</summary>
    public enum BeginningBalanceTransferType
    {
        Bu = 0,
        Hojo = 1,
    }
}
