/*
 * Holds one Hojo row of the prior-year comparison monthly report, with its amounts per column.
 * SetTotal appends a total column after the month columns, so call it once the month items are
 * filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPrevComparisonMonthlyHojo です。</summary>
    [Serializable]
    public class BEPrevComparisonMonthlyHojo : BusinessEntityBase, IMonthlyReportEntity
    {
        #region コンストラクタ

        public BEPrevComparisonMonthlyHojo()
        {
        }

        #endregion

        #region プロパティ

        public int HojoId { get; set; }
        public List<BEPrevComparisonMonthlyItem> ItemList { get; set; } = new List<BEPrevComparisonMonthlyItem>();
        public DataType Type { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 発生の集計で、月の列のあとに合計の列（列番号は集計期間の数 + 1）を加えます。当年・前年それぞれ月の列の金額の合計です。
        /// </summary>
        public void SetTotal(BEAccCondition accCondition)
        {
            // The sums take every item already in ItemList, so a total column added earlier would
            // be counted again. Ratio stays zero. Example: three intervals with Money 100, 200 and
            // 300 give column 4 with Money 600.
            ItemList.Add(new BEPrevComparisonMonthlyItem
            {
                ColumnNumber = accCondition.IntervalList.Count + 1,
                Money = ItemList.Sum(item => item.Money),
                PrevMoney = ItemList.Sum(item => item.PrevMoney),
            });
        }

        #endregion
    }
}
