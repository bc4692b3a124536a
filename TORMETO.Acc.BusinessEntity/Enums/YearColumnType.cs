using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>YearColumnType の区分です。前年比較の試算表の列は、当期が Current、1～4 年前が Before1～Before4、差額が Difference（円）と Ratio（%）です。</summary>
    public enum YearColumnType
    {
        /// <summary>
        /// Before1 to Before4 run from 4 to 7, so Before1 + (n - 1) gives n years back only for n
        /// from 1 to 4.
        /// </summary>
        Before1 = 4,
        Before2 = 5,
        Before3 = 6,
        Before4 = 7,
        ClosingDataIsNotExisted = 10,
        /// <summary>
        /// No member is 0, so a column left unset holds an unnamed value.
        /// </summary>
        Current = 12,
        Difference = 14,
        Difference_T0vsT1 = 16,
        Difference_ThisYear_PreviousYear = 17,
        Five = 19,
        Four = 20,
        Last = 21,
        One = 22,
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
