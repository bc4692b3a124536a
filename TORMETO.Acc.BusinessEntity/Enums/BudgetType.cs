/*
 * Declares BudgetType with 30 members whose values follow the text order of their names, not the
 * number in the name. BudgetType1 is 0, BudgetType10 is 1 and BudgetType2 is 11, so a value cannot
 * be computed from the suffix.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BudgetType の区分です。</summary>
    public enum BudgetType
    {
        BudgetType1 = 0,
        BudgetType10 = 1,
        BudgetType11 = 2,
        BudgetType12 = 3,
        BudgetType13 = 4,
        BudgetType14 = 5,
        BudgetType15 = 6,
        BudgetType16 = 7,
        BudgetType17 = 8,
        BudgetType18 = 9,
        BudgetType19 = 10,
        BudgetType2 = 11,
        BudgetType20 = 12,
        BudgetType21 = 13,
        BudgetType22 = 14,
        BudgetType23 = 15,
        BudgetType24 = 16,
        BudgetType25 = 17,
        BudgetType26 = 18,
        BudgetType27 = 19,
        BudgetType28 = 20,
        BudgetType29 = 21,
        BudgetType3 = 22,
        BudgetType30 = 23,
        BudgetType4 = 24,
        BudgetType5 = 25,
        BudgetType6 = 26,
        BudgetType7 = 27,
        BudgetType8 = 28,
        BudgetType9 = 29,
    }
}
