using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>YearColumnType の区分です。</summary>
    public enum YearColumnType
    {
        AccountPeriod1YenCompPostPoint = 0,
        AccountPeriod2YenCompPostYearPeriod = 1,
        AccountPeriod3YenCompBeforeYearPeriod = 2,
        AccountPeriod4 = 3,
        Before1 = 4,
        Before2 = 5,
        Before3 = 6,
        Before4 = 7,
        ChangeAmount = 8,
        ChangePercent = 9,
        ClosingDataIsNotExisted = 10,
        CompPostPresentPoint = 11,
        Current = 12,
        CurrentYear = 13,
        Difference = 14,
        Difference_Percent = 15,
        Difference_T0vsT1 = 16,
        Difference_ThisYear_PreviousYear = 17,
        Difference_Yen = 18,
        Five = 19,
        Four = 20,
        Last = 21,
        One = 22,
        Past1 = 23,
        Past2 = 24,
        Past3 = 25,
        Past4 = 26,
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
