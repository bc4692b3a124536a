using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetAnalysisReport です。</summary>
    [Serializable]
    public class BEBudgetAnalysisReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetAnalysisReport()
        {
        }

        public BEBudgetAnalysisReport(BEBudgetComparisonReport budgetComparisonReport, int value)
        {
            throw new NotImplementedException();
        }

        public BEBudgetAnalysisReport(BEBudgetComparisonReport budgetComparisonReport, int value, BudgetReportTotalResultMoneyCalculator budgetReportTotalResultMoneyCalculator, BudgetReportTotalResultMoneyCalculator budgetReportTotalResultMoneyCalculator3, BudgetReportTotalResultMoneyCalculator budgetReportTotalResultMoneyCalculator4)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
