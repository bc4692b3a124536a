using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>YearBefore の区分です。</summary>
    public enum YearBefore
    {
        Before1Year = 0,
        Before2Year = 1,
        Before3Year = 2,
        Before4Year = 3,
        Current = 4,
        Four = Before4Year,
        FourBefore = 6,
        FourYearBefore = 7,
        FourYears = 8,
        LastYear = 9,
        None = 10,
        One = Before1Year,
        OneBefore = 12,
        OneYear = 13,
        OneYearAgo = 14,
        OneYearBefore = 15,
        PrevYear = Before1Year,
        Previous = 17,
        PreviousYear = 18,
        This = 19,
        ThisYear = 20,
        Three = Before3Year,
        ThreeBefore = 22,
        ThreeYearBefore = 23,
        ThreeYears = 24,
        Two = Before2Year,
        TwoBefore = 26,
        TwoYearBefore = 27,
        TwoYears = 28,
        Year0_Before = 29,
        Year1 = 30,
        Year1_Before = 31,
        Year2 = 32,
        Year2_Before = 33,
        Year3 = 34,
        Year3_Before = 35,
        Year4 = 36,
        Year4_Before = 37,
        YearBefore_1 = 38,
        YearBefore_2 = 39,
        YearBefore_3 = 40,
        YearBefore_4 = 41,
        Zero = 42,
    }
}
