/*
 * Declares CalcPeriodCompareType with values from 0 to 23 that skip 6 and 21, so casting either of
 * those numbers gives an unnamed value. Members are in name order, so a new member needs an
 * explicit unused number.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CalcPeriodCompareType の区分です。前年比較の試算表の期間は、決算期単位が AccountingPeriod、日付の指定が Month です。</summary>
    public enum CalcPeriodCompareType
    {
        AccountingPeriod = 0,
        All = 1,
        CalcPeriod = 2,
        FirstHalf = 3,
        FirstQuarter = 4,
        FourthQuarter = 5,
        LastHalf = 7,
        Month = 8,
        Quarter1 = 9,
        Quarter2 = 10,
        Quarter3 = 11,
        Quarter4 = 12,
        SecondHalf = 13,
        SecondQuarter = 14,
        SpecifyFirstHalf = 15,
        SpecifyFirstQuarter = 16,
        SpecifyFourthQuarter = 17,
        SpecifyRestHalf = 18,
        SpecifySecondQuarter = 19,
        SpecifyThirdQuarter = 20,
        ThirdQuarter = 22,
        Year = 23,
    }
}
