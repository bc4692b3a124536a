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

        public static void AssembleMonthly(bool value, BEAccCondition accCondition, List<BEHojoZanMonthly> listBEHojoZanMonthly, object value3, object value4, List<BEPastMonthRange> listBEPastMonthRange, object value6)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 補助残高月次推移の構成比を計算します。金額を設定した列（lastMoneySetColumnNumber まで）について、
        /// 各補助の金額を合計行（DataType.Total）の同じ列の金額で割ります。
        /// </summary>
        public static void CalculateRatio(this List<BEHojoZanMonthly> hojoZanMonthlys, int lastMoneySetColumnNumber, CalcType calcType)
        {
            var totalRow = hojoZanMonthlys.Find(row => row.Type == DataType.Total);
            if (totalRow == null) return;
            foreach (var row in hojoZanMonthlys)
            {
                foreach (var item in row.ItemList.Where(item => item.ColumnNumber <= lastMoneySetColumnNumber))
                {
                    var totalItem = totalRow.ItemList.Find(target => target.ColumnNumber == item.ColumnNumber);
                    item.Ratio = totalItem == null ? 0m : RatioCalculator.Execute(item.Money, totalItem.Money, 1);
                }
                if (row.Total != null && totalRow.Total != null) row.Total.Ratio = RatioCalculator.Execute(row.Total.Money, totalRow.Total.Money, 1);
            }
        }

        #endregion
    }
}
