/*
 * Defines an int enum of seven members numbered 0 to 6 in alphabetical order;
 * default(CfUniqueItemType) is BalanceTaxDiscount, because None is 5.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CfUniqueItemType の区分です。</summary>
    public enum CfUniqueItemType
    {
        BalanceTaxDiscount = 0,
        BalanceTaxTax = 1,
        CashPackET = 2,
        DemandDepositPackET = 3,
        IsNotUnique = 4,
        None = 5,
        PLPL = 6,
    }
}
