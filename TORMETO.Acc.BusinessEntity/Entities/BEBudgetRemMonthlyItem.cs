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

        public void NegateMonthlyItemsMoney()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
