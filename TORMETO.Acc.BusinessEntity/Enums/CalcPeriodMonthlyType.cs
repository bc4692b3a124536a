/*
 * Declares CalcPeriodMonthlyType with 17 members numbered 0 to 16 in name order; for example,
 * Three is 13 and ThreeYearBefore is 14, unrelated to the words in their names.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CalcPeriodMonthlyType の区分です。</summary>
    public enum CalcPeriodMonthlyType
    {
        Actual = 0,
        All1YearblieMonthly = 1,
        All2YearblieMonthly = 2,
        All3YearblieMonthly = 3,
        All4YearblieMonthly = 4,
        ByPeriod = 5,
        Four = 6,
        FourYearBefore = 7,
        Last = 8,
        LastYear = 9,
        Normal = 10,
        One = 11,
        Period = 12,
        Three = 13,
        ThreeYearBefore = 14,
        Two = 15,
        TwoYearBefore = 16,
    }
}
