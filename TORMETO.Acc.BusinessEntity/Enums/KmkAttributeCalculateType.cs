/*
 * Defines an int enum of twelve members numbered 0 to 11 in ordinal name order, with 共通合計 last;
 * None is 5, so the default is BumonSyukei.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KmkAttributeCalculateType の区分です。</summary>
    public enum KmkAttributeCalculateType
    {
        BumonSyukei = 0,
        CalculateMinus = 1,
        ComponentRatio = 2,
        LiabilitiesAndNetAsset = 3,
        LiabilitiesAndProprietaryInterests = 4,
        None = 5,
        OtherAccountsAndSales = 6,
        SalesAndOtherAccounts = 7,
        SalesAndSales = 8,
        SuspenseAccounts = 9,
        SuspenseAccountsAndSuspenseAccounts = 10,
        共通合計 = 11,
    }
}
