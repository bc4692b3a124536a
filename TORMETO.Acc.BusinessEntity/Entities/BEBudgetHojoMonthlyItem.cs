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

        public void NegateMonthlyItemsMoney()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
