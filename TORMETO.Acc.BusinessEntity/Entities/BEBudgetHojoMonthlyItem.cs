/*
 * Holds one Hojo's monthly budget under a BEBudgetReport row: per-month amounts, this year's and
 * the previous year's results, half-year amounts and a Total, with its own DistributionMode.
 * BEBudgetReport.DistributionMoneyHojo spreads Total over MonthlyItem using PreviousYearResult.
 * CalculateReportList later resets Total to the sum of MonthlyItem.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetHojoMonthlyItem です。</summary>
    [Serializable]
    public class BEBudgetHojoMonthlyItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetHojoMonthlyItem()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// This mode is read by DistributionMoneyHojo instead of the parent row's DistributionMode.
        /// </summary>
        public DistributionMode DistributionMode { get; set; }
        public BEBudgetMonthlyItem FirstHalf { get; set; }
        public BEHojoSimple Hojo { get; set; }
        public int HojoId { get; set; }
        public List<BEBudgetMonthlyItem> MonthlyItem { get; set; } = new List<BEBudgetMonthlyItem>();
        public List<BEBudgetMonthlyItem> PreviousYearResult { get; set; } = new List<BEBudgetMonthlyItem>();
        public BEBudgetMonthlyItem SecondHalf { get; set; }
        public List<BEBudgetMonthlyItem> ThisYearResult { get; set; } = new List<BEBudgetMonthlyItem>();
        public BEBudgetMonthlyItem Total { get; set; }
        public DataType Type { get; set; }

        #endregion

        #region メソッド

        /// <summary>月別・実績・前年実績・半期・合計の金額の符号を反転します（貸借区分の異なる科目へ移すとき）。</summary>
        public void NegateMonthlyItemsMoney()
        {
            // The three lists must not be null here, because ForEach is called on them directly.
            MonthlyItem.ForEach(Negate);
            ThisYearResult.ForEach(Negate);
            PreviousYearResult.ForEach(Negate);
            // FirstHalf, SecondHalf and Total may be null, and Negate skips them.
            Negate(FirstHalf);
            Negate(SecondHalf);
            Negate(Total);
        }

        private static void Negate(BEBudgetMonthlyItem item)
        {
            // Only the sign changes: 1500 becomes -1500, and 0 stays 0. Ratio is left untouched,
            // and a second call restores the original amounts.
            if (item != null) item.Money = decimal.Negate(item.Money);
        }

        #endregion
    }
}
