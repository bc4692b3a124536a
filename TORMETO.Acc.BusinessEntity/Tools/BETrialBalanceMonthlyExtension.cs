/*
 * Fills the total column of monthly trial balance rows and the composition ratios of the BS, PL
 * and CR lists. Each list is handled separately, and a null list is skipped. CalculateRatio reads
 * Total.Money, which AssembleMonthly sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceMonthlyExtension の補助機能です。</summary>
    public static class BETrialBalanceMonthlyExtension
    {
        #region メソッド

        /// <summary>
        /// 月次推移表の各行の合計欄（合計を持つ行だけ）を、金額を設定した列（LastMoneySetColumnNumber まで）から組み立てます。
        /// 発生金額を表示する行（集計方法が発生、貸借対照表のみ累計の貸借対照表以外）なら列の金額の合計、残高の行なら金額を設定した最後の列の金額です。
        /// </summary>
        public static void AssembleMonthly(bool value, BEAccCondition accCondition, BITrialBalanceMonthlyResult bITrialBalanceMonthlyResult, object value3, List<BEPastMonthRange> listBEPastMonthRange, object value5, List<BEKmk> listBEKmk)
        {
            int lastMoneySetColumnNumber = bITrialBalanceMonthlyResult.LastMoneySetColumnNumber;
            foreach (var list in new[] { bITrialBalanceMonthlyResult.BSList, bITrialBalanceMonthlyResult.PLList, bITrialBalanceMonthlyResult.CRList })
            {
                if (list == null) continue;
                foreach (var row in list.Where(row => row.Total != null))
                {
                    // Columns past LastMoneySetColumnNumber are ignored, and sorting by column
                    // number makes the last item the latest column. IsOccur chooses between
                    // summing the columns and taking that last amount; with no columns the total
                    // is 0.
                    var items = row.ItemList.Where(item => item.ColumnNumber <= lastMoneySetColumnNumber).OrderBy(item => item.ColumnNumber).ToList();
                    bool isOccur = BETrialBalanceAxisBaseReportMoneyInfo.IsOccur(accCondition.CalcType, row.PaperType);
                    row.Total.Money = isOccur ? items.Sum(item => item.Money) : (items.Count == 0 ? 0m : items[items.Count - 1].Money);
                }
            }
        }

        /// <summary>
        /// 月次推移表の構成比を計算します。各行の金額を、構成比の分母行（ComponentRatioDivId のレイアウト）の同じ列の金額で割ります。
        /// isBu が true のときは部門ごとの金額にも同じ計算をします。
        /// </summary>
        public static void CalculateRatio(BITrialBalanceMonthlyResult result, CalcType calcType, bool isBu = false)
        {
            foreach (var list in new[] { result.BSList, result.PLList, result.CRList })
            {
                if (list == null) continue;
                // Rows with ComponentRatioDivId 0 have no divisor and keep their ratios.
                foreach (var row in list.Where(row => row.ComponentRatioDivId != 0))
                {
                    // The divisor row is looked up by LayoutId only in the same statement list;
                    // the first match wins, and when none exists the row is skipped.
                    var divisor = list.Find(target => target.LayoutId == row.ComponentRatioDivId);
                    if (divisor == null) continue;
                    SetRatio(row.ItemList, divisor.ItemList);
                    if (row.Total != null && divisor.Total != null) row.Total.Ratio = RatioCalculator.Execute(row.Total.Money, divisor.Total.Money, 1);
                    // Department ratios are computed only when isBu is true.
                    if (!isBu) continue;
                    foreach (var bu in row.BuList)
                    {
                        // Departments are matched by Id; a department missing from the divisor
                        // keeps its ratios.
                        var divisorBu = divisor.BuList.Find(target => target.Id == bu.Id);
                        if (divisorBu != null) SetRatio(bu.ItemList, divisorBu.ItemList);
                    }
                }
            }
        }

        private static void SetRatio(List<BETrialBalanceMonthlyItem> items, List<BETrialBalanceMonthlyItem> divisorItems)
        {
            foreach (var item in items)
            {
                var divisorItem = divisorItems.Find(target => target.ColumnNumber == item.ColumnNumber);
                // Unlike AssembleMonthly, every column is used here; a column missing from the
                // divisor gets ratio 0.
                item.Ratio = divisorItem == null ? 0m : RatioCalculator.Execute(item.Money, divisorItem.Money, 1);
            }
        }

        #endregion
    }
}
