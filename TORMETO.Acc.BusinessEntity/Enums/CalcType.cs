/*
 * Declares CalcType with values between 0 and 18 that skip 1, 4, 6, 14, 15 and 16; casting a
 * skipped number yields a value with no name.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CalcType の区分です。</summary>
    public enum CalcType
    {
        AccountPeriod = 0,
        All = 2,
        Balance = 3,
        CompaToDateVolume = 5,
        Difference = 7,
        IncludeZenZan = 8,
        Net = 9,
        NoZenZan = 10,
        NotCount_Carrayover = 11,
        Occur = 12,
        OccurBalance = 13,
        TotalOnlyBalanceSheet = 17,
        UnClosed = 18,
    }
}
