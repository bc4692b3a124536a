/*
 * Defines an int enum of nineteen members numbered 0 to 18 in ordinal name order, ending with 勘定系
 * (17) and 総合計算 (18).
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>GroupCategory の区分です。</summary>
    public enum GroupCategory
    {
        AgregateFigures = 0,
        Calculation = 1,
        Common = 2,
        GCATEGORY_JIGYOU_KEIN_TEN_KIN = 3,
        Group = 4,
        Himodzuke = 5,
        Kamoku = 6,
        KmkAttribute = 7,
        KmkCode = 8,
        Link = 9,
        Material = 10,
        /// <summary>
        /// None is 11, so the default value 0 is AgregateFigures.
        /// </summary>
        None = 11,
        Normal = 12,
        NotRununing = 13,
        Rununing = 14,
        Total = 15,
        User = 16,
        勘定系 = 17,
        総合計算 = 18,
    }
}
