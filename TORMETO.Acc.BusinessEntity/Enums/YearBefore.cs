using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>YearBefore の区分です。1～4 年前は、呼び出し元ごとの名前（One・Previous・LastYear・OneYearAgo・Year1・YearBefore_1 など）を過年度の期（Before1Year～Before4Year）と同じ値の別名に、当年度は Zero・This・ThisYear・Year0_Before を Current の別名にしています。</summary>
    public enum YearBefore
    {
        Before1Year = 0,
        Before2Year = 1,
        Before3Year = 2,
        Before4Year = 3,
        Current = 4,
        Four = Before4Year,
        FourBefore = Before4Year,
        FourYearBefore = Before4Year,
        FourYears = Before4Year,
        LastYear = Before1Year,
        None = 10,
        One = Before1Year,
        OneBefore = Before1Year,
        OneYear = Before1Year,
        OneYearAgo = Before1Year,
        OneYearBefore = Before1Year,
        PrevYear = Before1Year,
        Previous = Before1Year,
        PreviousYear = Before1Year,
        This = Current,
        ThisYear = Current,
        Three = Before3Year,
        ThreeBefore = Before3Year,
        ThreeYearBefore = Before3Year,
        ThreeYears = Before3Year,
        Two = Before2Year,
        TwoBefore = Before2Year,
        TwoYearBefore = Before2Year,
        TwoYears = Before2Year,
        Year0_Before = Current,
        Year1 = Before1Year,
        Year1_Before = Before1Year,
        Year2 = Before2Year,
        Year2_Before = Before2Year,
        Year3 = Before3Year,
        Year3_Before = Before3Year,
        Year4 = Before4Year,
        Year4_Before = Before4Year,
        YearBefore_1 = Before1Year,
        YearBefore_2 = Before2Year,
        YearBefore_3 = Before3Year,
        YearBefore_4 = Before4Year,
        Zero = Current,
    }
}
