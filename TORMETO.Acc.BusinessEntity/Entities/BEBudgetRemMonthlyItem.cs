/*
 * Holds the monthly budget for one summary text under a BEBudgetReport row, ordered by
 * SummaryOrder. It carries per-month amounts, this year's results, half-year amounts and a Total.
 * Unlike the Hojo version, it has no previous-year list, so its negation covers one list fewer.
 * CalculateReportList resets Total to the sum of MonthlyItem.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetRemMonthlyItem です。</summary>
    [Serializable]
    public class BEBudgetRemMonthlyItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetRemMonthlyItem()
        {
        }

        #endregion

        #region プロパティ

        public BEBudgetMonthlyItem FirstHalf { get; set; }
        public List<BEBudgetMonthlyItem> MonthlyItem { get; set; } = new List<BEBudgetMonthlyItem>();
        public BEBudgetMonthlyItem SecondHalf { get; set; }
        public string Summary { get; set; }
        public int SummaryOrder { get; set; }
        public List<BEBudgetMonthlyItem> ThisYearResult { get; set; } = new List<BEBudgetMonthlyItem>();
        public BEBudgetMonthlyItem Total { get; set; }
        public DataType Type { get; set; }

        #endregion

        #region メソッド

        /// <summary>月別・実績・半期・合計の金額の符号を反転します（貸借区分の異なる科目へ移すとき）。</summary>
        public void NegateMonthlyItemsMoney()
        {
            // MonthlyItem and ThisYearResult must not be null, since ForEach is called on them
            // directly.
            MonthlyItem.ForEach(Negate);
            ThisYearResult.ForEach(Negate);
            // FirstHalf, SecondHalf and Total may be null, and Negate skips them.
            Negate(FirstHalf);
            Negate(SecondHalf);
            Negate(Total);
        }

        private static void Negate(BEBudgetMonthlyItem item)
        {
            // Only Money flips sign, for example 200 to -200, and Ratio keeps its value. Calling
            // the method twice restores the original amounts.
            if (item != null) item.Money = decimal.Negate(item.Money);
        }

        #endregion
    }
}
