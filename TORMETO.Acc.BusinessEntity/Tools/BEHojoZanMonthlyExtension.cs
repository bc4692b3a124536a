/*
 * Builds the total column of sub-account monthly rows and each column's composition ratio against
 * the Total row. CalculateRatio reads the Total.Money values that AssembleMonthly sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHojoZanMonthlyExtension の補助機能です。</summary>
    public static class BEHojoZanMonthlyExtension
    {
        #region メソッド

        /// <summary>
        /// 各行の合計欄（合計を持つ行だけ）を金額を設定した列（value3: 最終列番号）から組み立てます。
        /// 発生は列の金額の合計、残高は最終列の金額です。
        /// </summary>
        public static void AssembleMonthly(bool value, BEAccCondition accCondition, List<BEHojoZanMonthly> listBEHojoZanMonthly, object value3, object value4, List<BEPastMonthRange> listBEPastMonthRange, object value6)
        {
            int lastMoneySetColumnNumber = Convert.ToInt32(value3);
            foreach (BEHojoZanMonthly row in listBEHojoZanMonthly.Where(row => row.Total != null))
            {
                List<BEHojoZanMonthlyItem> items = row.ItemList.Where(item => item.ColumnNumber <= lastMoneySetColumnNumber).ToList();
                BEHojoZanMonthlyItem last = items.OrderBy(item => item.ColumnNumber).LastOrDefault();
                // Only columns up to the last column with money count. Example: columns 1 to 3
                // holding 10, 20 and 30 give 60 for Occur and 30 otherwise; with no such column,
                // the balance total is 0.
                row.Total.Money = accCondition.CalcType == CalcType.Occur ? items.Sum(item => item.Money) : (last == null ? 0m : last.Money);
            }
        }

        /// <summary>
        /// 補助残高月次推移の構成比を計算します。金額を設定した列（lastMoneySetColumnNumber まで）について、
        /// 各補助の金額を合計行（DataType.Total）の同じ列の金額で割ります。
        /// </summary>
        public static void CalculateRatio(this List<BEHojoZanMonthly> hojoZanMonthlys, int lastMoneySetColumnNumber, CalcType calcType)
        {
            // Without a Total row, no ratio is set; the Total row is included in the loop, so it
            // also gets its own ratios.
            var totalRow = hojoZanMonthlys.Find(row => row.Type == DataType.Total);
            if (totalRow == null) return;
            foreach (var row in hojoZanMonthlys)
            {
                foreach (var item in row.ItemList.Where(item => item.ColumnNumber <= lastMoneySetColumnNumber))
                {
                    var totalItem = totalRow.ItemList.Find(target => target.ColumnNumber == item.ColumnNumber);
                    // A column missing from the Total row gets ratio 0; the division itself is
                    // left to RatioCalculator.
                    item.Ratio = totalItem == null ? 0m : RatioCalculator.Execute(item.Money, totalItem.Money, 1);
                }
                // The total-column ratio is set only when both rows have a total.
                if (row.Total != null && totalRow.Total != null) row.Total.Ratio = RatioCalculator.Execute(row.Total.Money, totalRow.Total.Money, 1);
            }
        }

        #endregion
    }
}
