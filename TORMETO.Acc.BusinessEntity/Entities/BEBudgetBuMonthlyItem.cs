/*
 * Holds the monthly budget breakdown for one BuId inside a BEBudgetReport row.
 * BEBudgetReport.CalculateReportList overwrites Total with the sum of MonthlyItem.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetBuMonthlyItem です。</summary>
    [Serializable]
    public class BEBudgetBuMonthlyItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetBuMonthlyItem()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        /// <summary>
        /// FirstHalf, SecondHalf and Total start as null. SumMonthly creates Total when it is
        /// missing.
        /// </summary>
        public BEBudgetMonthlyItem FirstHalf { get; set; }
        /// <summary>
        /// The lists start empty rather than null, so the ForEach and Sum calls in BEBudgetReport
        /// run safely on a fresh instance.
        /// </summary>
        public List<BEBudgetMonthlyItem> MonthlyItem { get; set; } = new List<BEBudgetMonthlyItem>();
        public BEBudgetMonthlyItem SecondHalf { get; set; }
        public List<BEBudgetMonthlyItem> ThisYearResult { get; set; } = new List<BEBudgetMonthlyItem>();
        public BEBudgetMonthlyItem Total { get; set; }

        #endregion
    }
}
