/*
 * Declares BusinessAnalysisItemEntryDataType with nine members numbered 0 to 8; the Japanese-named
 * member is last at 8, and KamokuCode (5) and Kmk (6) are separate values.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BusinessAnalysisItemEntryDataType の区分です。</summary>
    public enum BusinessAnalysisItemEntryDataType
    {
        AnalysisItemCode = 0,
        BusinessAnalysisTotalAxisConstant = 1,
        Calculation = 2,
        CalculationCode = 3,
        Item = 4,
        KamokuCode = 5,
        Kmk = 6,
        Numeric = 7,
        試算表項目 = 8,
    }
}
