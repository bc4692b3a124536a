using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BudgetAnalysisType の区分です。</summary>
    public enum BudgetAnalysisType
    {
        Amount = 0,
        BudgetAndThisYearResult = 1,
        BudgetAndThisYearResultAndPrevResult = 2,
        Scope = 3,
    }
}
