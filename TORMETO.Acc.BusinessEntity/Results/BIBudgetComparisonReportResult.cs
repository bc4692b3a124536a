/*
 * Holds budget comparison report rows split into a profit and loss list and a cost report list.
 * Both lists start empty and are filled by the caller.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIBudgetComparisonReportResult です。</summary>
    [Serializable]
    public class BIBudgetComparisonReportResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIBudgetComparisonReportResult()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBudgetComparisonReport> CRList { get; set; } = new List<BEBudgetComparisonReport>();
        public List<BEBudgetComparisonReport> PLList { get; set; } = new List<BEBudgetComparisonReport>();

        #endregion
    }
}
