/*
 * Holds the comparison-report columns for one summary text under a BEBudgetComparisonReport row,
 * keyed by the Summary string. CalcDiffAndRatio fills DiffMoney and Ratio on each item and on
 * Total, skipping a null Total.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetComparisonReportSummary です。</summary>
    [Serializable]
    public class BEBudgetComparisonReportSummary : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetComparisonReportSummary()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBudgetReportItem> ItemList { get; set; } = new List<BEBudgetReportItem>();
        public string Summary { get; set; }
        public BEBudgetReportItem Total { get; set; }

        #endregion
    }
}
