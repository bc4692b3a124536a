/*
 * Builds one budget analysis row from a budget comparison row by summing its monthly columns,
 * through BEBudgetComparisonReport.AssembleCore, into the chosen month, the running total up to it
 * and the full year. The second constructor runs the first, then replaces the running actuals and,
 * when calculators are given, the prior-year figures, and recomputes differences and ratios.
 * ExistsMoney and HideItemCaseOfLock then work on the finished row.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>予算分析表の 1 行（予算実績比較表の行の、指定した月と、期首からその月までの累計）です。</summary>
    [Serializable]
    public class BEBudgetAnalysisReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetAnalysisReport()
        {
        }

        /// <summary>
        /// 予算実績比較表の行（1 年の月ごとの列を持つ）と、指定した月の列番号（1 から）から作ります。
        /// 当月はその列、累計は 1 列目からその列までの合計、年間の予算と前年実績は全列の合計です。
        /// </summary>
        public BEBudgetAnalysisReport(BEBudgetComparisonReport budgetComparisonReport, int specifiedMonthColumnNumber)
        {
            Type = budgetComparisonReport.Type;
            KmkId = budgetComparisonReport.KmkId;
            ItemName = budgetComparisonReport.ItemName;
            LayoutId = budgetComparisonReport.LayoutId;
            OrderNumber = budgetComparisonReport.OrderNumber;
            PaperType = budgetComparisonReport.PaperType;
            Lock = budgetComparisonReport.Lock;
            // Same start and end column picks one month, so column 4 gives Month the figures of
            // column 4 alone.
            Month = BEBudgetComparisonReport.AssembleCore(budgetComparisonReport.ItemList, specifiedMonthColumnNumber, specifiedMonthColumnNumber);
            Total = BEBudgetComparisonReport.AssembleCore(budgetComparisonReport.ItemList, 1, specifiedMonthColumnNumber);
            // With a 12-column row and column 4, Total spans columns 1 to 4 and this spans 1 to
            // 12; only its budget and prior actuals are kept.
            BEBudgetReportItem year = BEBudgetComparisonReport.AssembleCore(budgetComparisonReport.ItemList, 1, budgetComparisonReport.ItemList.Count);
            YearBudgetMoney = year.BudgetMoney;
            PreviousYearResultsMoney = year.PreviousResultsMoney;
            // Runs after Month and Total are assembled, because it reads their actuals and
            // budgets.
            CalcDiffAndRatio();
        }

        /// <summary>
        /// 期首からの仕訳を含む場合です。累計の実績は当年の累計、累計の前年実績は前年の累計（前年実績を含む分析のとき）、
        /// 年間の前年実績は前年の期末までの累計（前年実績を含む分析のとき）を、行の科目（計算行はその集計対象）について取ります。
        /// </summary>
        public BEBudgetAnalysisReport(BEBudgetComparisonReport budgetComparisonReport, int specifiedMonthColumnNumber, BudgetReportTotalResultMoneyCalculator totalResultMoneyCalculator, BudgetReportTotalResultMoneyCalculator totalPrevResultMoneyCalculator, BudgetReportTotalResultMoneyCalculator predictionPrevTotalResultMoneyCalculator)
            : this(budgetComparisonReport, specifiedMonthColumnNumber)
        {
            // Replaces the actuals summed from columns by the base constructor with the
            // calculator's figure.
            Total.ResultsMoney = GetTotalResultMoney(totalResultMoneyCalculator, budgetComparisonReport);
            // A null calculator leaves the prior actuals summed from columns in place.
            if (totalPrevResultMoneyCalculator != null)
            {
                Total.PreviousResultsMoney = GetTotalResultMoney(totalPrevResultMoneyCalculator, budgetComparisonReport);
            }
            // A null calculator keeps the year's prior actuals summed from all columns.
            if (predictionPrevTotalResultMoneyCalculator != null)
            {
                PreviousYearResultsMoney = GetTotalResultMoney(predictionPrevTotalResultMoneyCalculator, budgetComparisonReport);
            }
            // Runs again because Total's actuals changed after the first constructor computed
            // differences; without it DiffMoney and Ratio would still reflect the column sums.
            CalcDiffAndRatio();
        }

        #endregion

        #region プロパティ

        /// <summary>表示項目の種類</summary>
        public DisplayItemType Type { get; set; }
        /// <summary>科目 ID（科目の行でなければ 0）</summary>
        public int KmkId { get; set; }
        /// <summary>項目名</summary>
        public string ItemName { get; set; }
        /// <summary>レイアウト ID</summary>
        public int LayoutId { get; set; }
        /// <summary>出力順</summary>
        public int OrderNumber { get; set; }
        /// <summary>用紙の種類</summary>
        public PaperType PaperType { get; set; }
        /// <summary>ロックされた科目の行か</summary>
        public bool Lock { get; set; }
        /// <summary>当月の予算・実績・前年実績と差額・達成率</summary>
        public BEBudgetReportItem Month { get; set; }
        /// <summary>期首から当月までの累計の予算・実績・前年実績と差額・達成率</summary>
        public BEBudgetReportItem Total { get; set; }
        /// <summary>年間の予算</summary>
        public decimal YearBudgetMoney { get; set; }
        /// <summary>前年の年間の実績</summary>
        public decimal PreviousYearResultsMoney { get; set; }

        #endregion

        #region メソッド

        /// <summary>金額（当月、累計、年間の予算と前年実績）があるかどうかを返します。</summary>
        public bool ExistsMoney()
        {
            // Stops at the first nonzero amount; DiffMoney and Ratio are not checked, since they
            // come from amounts that are.
            return ExistsMoney(Month) || ExistsMoney(Total) || YearBudgetMoney != decimal.Zero || PreviousYearResultsMoney != decimal.Zero;
        }

        /// <summary>ロックされた科目の行の金額を消します（予算実績比較表のロックされた行の合計と同じく 0 にします）。</summary>
        public void HideItemCaseOfLock()
        {
            // Unlocked rows keep their amounts, so this can be called on every row.
            if (!Lock)
            {
                return;
            }
            // Replaces both items with newly constructed ones, dropping every figure they held.
            Month = new BEBudgetReportItem();
            Total = new BEBudgetReportItem();
            YearBudgetMoney = decimal.Zero;
            PreviousYearResultsMoney = decimal.Zero;
        }

        /// <summary>当月と累計の、予算との差額と達成率を計算します（予算実績比較表と同じ）。</summary>
        private void CalcDiffAndRatio()
        {
            // Only Month and Total get a difference and ratio; the year figures get neither.
            foreach (BEBudgetReportItem item in new[] { Month, Total })
            {
                // Actuals 120 against a budget of 100 give 20; actuals 80 give -20.
                item.DiffMoney = item.ResultsMoney - item.BudgetMoney;
                item.Ratio = RatioCalculator.Execute(item.ResultsMoney, item.BudgetMoney, 1);
            }
        }

        /// <summary>累計の計算から、科目の行は科目の、計算行は集計対象の累計を返します（それ以外の行は 0）。</summary>
        private static decimal GetTotalResultMoney(BudgetReportTotalResultMoneyCalculator calculator, BEBudgetComparisonReport budgetComparisonReport)
        {
            // Kmk rows ask by KmkId, Calc rows pass the whole row for its aggregation targets, and
            // every other type yields 0, so other rows get no actuals from the calculator.
            switch (budgetComparisonReport.Type)
            {
                case DisplayItemType.Kmk:
                    return calculator.Execute(budgetComparisonReport.KmkId);
                case DisplayItemType.Calc:
                    return calculator.Execute(budgetComparisonReport);
                default:
                    return decimal.Zero;
            }
        }

        /// <summary>
        /// Checks budget, actuals and prior actuals only, the three amounts that difference and
        /// ratio are built from.
        /// </summary>
        private static bool ExistsMoney(BEBudgetReportItem item)
        {
            return item.BudgetMoney != decimal.Zero || item.ResultsMoney != decimal.Zero || item.PreviousResultsMoney != decimal.Zero;
        }

        #endregion
    }
}
