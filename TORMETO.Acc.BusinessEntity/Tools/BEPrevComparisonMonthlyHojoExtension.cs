/*
 * Sets each column's ratio of current money to previous-year money for every row of a
 * previous-year comparison result, with no column limit. RatioCalculator handles the division.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPrevComparisonMonthlyHojoExtension の補助機能です。</summary>
    public static class BEPrevComparisonMonthlyHojoExtension
    {
        #region メソッド

        /// <summary>前年比較月次推移の前年比（当年金額の前年金額に対する百分率）を列ごとに計算します。</summary>
        public static void CalculateRatio(BIPrevComparisonMonthlyHojoResult result, CalcType calcType)
        {
            foreach (var item in result.PrevComparisonMonthlyHojoList.SelectMany(row => row.ItemList))
            {
                item.Ratio = RatioCalculator.Execute(item.Money, item.PrevMoney, 1);
            }
        }

        #endregion
    }
}
