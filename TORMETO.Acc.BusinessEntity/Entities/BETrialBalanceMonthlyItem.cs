using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceMonthlyItem です。</summary>
    [Serializable]
    public class BETrialBalanceMonthlyItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalanceMonthlyItem()
        {
        }

        #endregion

        #region プロパティ

        public int ColumnNumber { get; set; }
        public decimal Money { get; set; }
        public decimal Ratio { get; set; }

        #endregion

        #region メソッド

        public bool ExistsMoney(PaperType paperType)
        {
            throw new NotImplementedException();
        }

        public decimal GetBeforeMergeAxisMoney(object value)
        {
            throw new NotImplementedException();
        }

        public void SetBeforeMergeAxisMoneyInfo(object value, decimal value1, decimal value2)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
