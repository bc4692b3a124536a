using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>YearColumnType の区分です。前年比較の試算表の列（当期、1～4 年前、差額の 2 列）は、呼び出し元ごとの名前（CurrentYear・AccountPeriod4、Past1～4・AccountPeriod3～1・CompPostPresentPoint、ChangeAmount・Difference_Yen、ChangePercent・Difference_Percent）を同じ値の別名にしています。</summary>
    public enum YearColumnType
    {
        AccountPeriod1YenCompPostPoint = Before3,
        AccountPeriod2YenCompPostYearPeriod = Before2,
        AccountPeriod3YenCompBeforeYearPeriod = Before1,
        AccountPeriod4 = Current,
        Before1 = 4,
        Before2 = 5,
        Before3 = 6,
        Before4 = 7,
        ChangeAmount = Difference,
        ChangePercent = Ratio,
        ClosingDataIsNotExisted = 10,
        CompPostPresentPoint = Before4,
        Current = 12,
        CurrentYear = Current,
        Difference = 14,
        Difference_Percent = Ratio,
        Difference_T0vsT1 = 16,
        Difference_ThisYear_PreviousYear = 17,
        Difference_Yen = Difference,
        Five = 19,
        Four = 20,
        Last = 21,
        One = 22,
        Past1 = Before1,
        Past2 = Before2,
        Past3 = Before3,
        Past4 = Before4,
        PastYear2 = 27,
        PastYear3 = 28,
        PastYear4 = 29,
        Pastyear1 = 30,
        PrevPreYear = 31,
        PrevYear = 32,
        Ratio = 33,
        TMinus0Ki = 34,
        TMinus1Ki = 35,
        TMinus2Ki = 36,
        TMinus3Ki = 37,
        TMinus4Ki = 38,
        This = 39,
        ThisYear = 40,
        Three = 41,
        Two = 42,
        YearBefore_1 = 43,
        YearBefore_2 = 44,
        YearBefore_3 = 45,
        YearBefore_4 = 46,
    }
}
