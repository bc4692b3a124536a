/*
 * Holds one column of a comparison report: the budget, results and previous-results amounts.
 * DiffMoney and Ratio are filled in by BEBudgetComparisonReport.CalcDiffAndRatio.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetReportItem です。</summary>
    [Serializable]
    public class BEBudgetReportItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetReportItem()
        {
        }

        #endregion

        #region プロパティ

        public decimal BudgetMoney { get; set; }
        /// <summary>予算との差額（実績 - 予算）</summary>
        public decimal DiffMoney { get; set; }
        /// <summary>予算に対する実績の比率（百分率）</summary>
        public decimal Ratio { get; set; }
        /// <summary>
        /// AssembleCore selects items by ColumnNumber within an inclusive range to build subtotals.
        /// </summary>
        public int ColumnNumber { get; set; }
        public decimal PreviousResultsMoney { get; set; }
        public decimal ResultsMoney { get; set; }

        #endregion
    }
}
