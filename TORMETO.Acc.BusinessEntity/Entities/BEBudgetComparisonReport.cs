/*
 * Represents one row of a budget-versus-results comparison report, with per-column items and an
 * optional Total, plus the same item lists broken down by Hojo, Bu and summary text. AssembleCore
 * sums a column range into a new item. CalcDiffAndRatio then fills DiffMoney and Ratio for every
 * item and total in the row and in each breakdown. Run CalcDiffAndRatio only after the money
 * fields and totals are filled, because it reads ResultsMoney and BudgetMoney as they stand and
 * keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetComparisonReport です。</summary>
    [Serializable]
    public class BEBudgetComparisonReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetComparisonReport()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBudgetComparisonReportBu> BuList { get; set; } = new List<BEBudgetComparisonReportBu>();
        public bool Deletable { get; set; }
        public List<BEBudgetComparisonReportHojo> HojoList { get; set; } = new List<BEBudgetComparisonReportHojo>();
        public List<BEBudgetReportItem> ItemList { get; set; } = new List<BEBudgetReportItem>();
        public string ItemName { get; set; }
        public BEKmk Kmk { get; set; }
        public int KmkId { get; set; }
        public int LayoutId { get; set; }
        public bool Lock { get; set; }
        public int OrderNumber { get; set; }
        public PaperType PaperType { get; set; }
        public List<BEBudgetComparisonReportSummary> SummaryList { get; set; } = new List<BEBudgetComparisonReportSummary>();
        public BEBudgetReportItem Total { get; set; }
        public DisplayItemType Type { get; set; }

        #endregion

        #region メソッド

        /// <summary>列番号が from から to までの項目の予算、実績、前年実績を合計した項目を作ります。</summary>
        public static BEBudgetReportItem AssembleCore(List<BEBudgetReportItem> itemList, int from, int to)
        {
            // The new item starts with every amount at zero. Its DiffMoney and Ratio also stay
            // zero until CalcDiffAndRatio runs on it.
            var total = new BEBudgetReportItem();
            // The range is inclusive at both ends, so from 1 to 3 sums columns 1, 2 and 3. If from
            // is greater than to, or no column matches, the returned item has all amounts at zero.
            foreach (var item in itemList.Where(item => item.ColumnNumber >= from && item.ColumnNumber <= to))
            {
                total.BudgetMoney += item.BudgetMoney;
                total.ResultsMoney += item.ResultsMoney;
                total.PreviousResultsMoney += item.PreviousResultsMoney;
            }
            // The result is a new object with ColumnNumber left at zero, so the caller must set
            // the column it belongs in.
            return total;
        }

        /// <summary>各行と内訳（補助、部門、摘要）の全項目と合計について、予算との差額と達成率を計算します。</summary>
        public static void CalcDiffAndRatio(List<BEBudgetComparisonReport> reportList)
        {
            foreach (var report in reportList)
            {
                // report.Total may be null. The private overload then processes only the item
                // list.
                CalcDiffAndRatio(report.ItemList, report.Total);
                // Each breakdown is handled independently with its own Total, so the Hojo, Bu and
                // summary totals are never derived from the row's items here.
                report.HojoList.ForEach(hojo => CalcDiffAndRatio(hojo.ItemList, hojo.Total));
                report.BuList.ForEach(bu => CalcDiffAndRatio(bu.ItemList, bu.Total));
                report.SummaryList.ForEach(summary => CalcDiffAndRatio(summary.ItemList, summary.Total));
            }
        }

        private static void CalcDiffAndRatio(List<BEBudgetReportItem> itemList, BEBudgetReportItem total)
        {
            // Appending total lets it receive the same difference and ratio as the columns without
            // a separate branch.
            foreach (var item in total == null ? itemList : itemList.Concat(new[] { total }))
            {
                // The difference is positive when results exceed budget. For example, results 120
                // and budget 100 give 20, and results 80 with budget 100 give -20.
                item.DiffMoney = item.ResultsMoney - item.BudgetMoney;
                // RatioCalculator.Execute receives results first and budget second, and produces
                // the value stored in Ratio. Its handling of a zero budget is left to that method.
                item.Ratio = RatioCalculator.Execute(item.ResultsMoney, item.BudgetMoney, 1);
            }
        }

        #endregion
    }
}
