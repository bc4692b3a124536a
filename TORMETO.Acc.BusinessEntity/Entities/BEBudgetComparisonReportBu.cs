/*
 * Holds the comparison-report columns for one BuId under a BEBudgetComparisonReport row.
 * CalcDiffAndRatio fills DiffMoney and Ratio on each item and on Total, and skips Total when it is
 * null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetComparisonReportBu です。</summary>
    [Serializable]
    public class BEBudgetComparisonReportBu : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetComparisonReportBu()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public List<BEBudgetReportItem> ItemList { get; set; } = new List<BEBudgetReportItem>();
        public BEBudgetReportItem Total { get; set; }

        #endregion
    }
}
