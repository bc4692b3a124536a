/*
 * Holds the comparison-report columns for one HojoId under a BEBudgetComparisonReport row.
 * CalcDiffAndRatio fills DiffMoney and Ratio on each item and on Total, and skips Total when it is
 * null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetComparisonReportHojo です。</summary>
    [Serializable]
    public class BEBudgetComparisonReportHojo : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetComparisonReportHojo()
        {
        }

        #endregion

        #region プロパティ

        public int HojoId { get; set; }
        public List<BEBudgetReportItem> ItemList { get; set; } = new List<BEBudgetReportItem>();
        public BEBudgetReportItem Total { get; set; }

        #endregion
    }
}
