/*
 * Defines an int enum of seventeen members numbered 0 to 16 in alphabetical order, so a
 * zero-filled field reads as BreakEvenPoint.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ChangePLItemType の区分です。</summary>
    public enum ChangePLItemType
    {
        BreakEvenPoint = 0,
        BreakEvenPointRatio = 1,
        ContributionMargin = 2,
        ContributionMarginRatio = 3,
        CostOfSales = 4,
        FixedCost = 5,
        Kmk = 6,
        MarginOfSafetyRatio = 7,
        NonOperatingExpense = 8,
        NonOperatingIncome = 9,
        OperatingIncome = 10,
        OrdinaryIncome = 11,
        Sales = 12,
        SalesExpense = 13,
        /// <summary>
        /// The numbers follow name order, so inserting a member above Summary would shift it and
        /// every later member, and ints cast from the old numbers would then name different
        /// members.
        /// </summary>
        Summary = 14,
        VariableCost = 15,
        VariableCostRatio = 16,
    }
}
