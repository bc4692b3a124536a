using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>YearBefore の区分です。1～4 年前は、呼び出し元ごとの名前（One・PrevYear・OneYear・Year1_Before など）を過年度の期（Before1Year～Before4Year）と同じ値の別名にしています。</summary>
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
        FourYears = Before4Year,
        LastYear = 9,
        None = 10,
        One = Before1Year,
        OneBefore = 12,
        OneYear = Before1Year,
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
        ThreeYears = Before3Year,
        Two = Before2Year,
        TwoBefore = 26,
        TwoYearBefore = 27,
        TwoYears = Before2Year,
        Year0_Before = 29,
        Year1 = 30,
        Year1_Before = Before1Year,
        Year2 = 32,
        Year2_Before = Before2Year,
        Year3 = 34,
        Year3_Before = Before3Year,
        Year4 = 36,
        Year4_Before = Before4Year,
        YearBefore_1 = 38,
        YearBefore_2 = 39,
        YearBefore_3 = 40,
        YearBefore_4 = 41,
        Zero = 42,
    }
}
