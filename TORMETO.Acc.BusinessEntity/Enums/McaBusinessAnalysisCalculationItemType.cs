/*
 * Chooses whether a business-analysis calculation item counts days or months.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>McaBusinessAnalysisCalculationItemType の区分です。</summary>
    public enum McaBusinessAnalysisCalculationItemType
    {
        DaysCount = 0,
        MonthsCount = 1,
    }
}
