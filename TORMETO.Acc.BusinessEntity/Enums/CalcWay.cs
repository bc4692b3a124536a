/*
 * Declares CalcWay with values from 0 to 27 that skip 3 and 19, listed in name order. It is a
 * plain enum whose values are not powers of two, so each value is a single choice rather than a
 * combinable bit, unlike CalcWayForZanCalc.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CalcWay の区分です。</summary>
    public enum CalcWay
    {
        Account = 0,
        AccountItems = 1,
        AddKmk = 2,
        AggregationOfChildKmk = 4,
        All = 5,
        ByChildKmk = 6,
        CombinationCalc = 7,
        ContainByKmk = 8,
        DetailReference = 9,
        Group = 10,
        GroupTypeSum = 11,
        IE = 12,
        Included = 13,
        Input = 14,
        Kmk = 15,
        KmkAttribute = 16,
        KmkIdSum = 17,
        Listing = 18,
        PercentageOfKmk = 20,
        Range = 21,
        Row = 22,
        SelectionAccount = 23,
        Simple = 24,
        SingleRow = 25,
        StatementAccounts = 26,
        Total = 27,
    }
}
