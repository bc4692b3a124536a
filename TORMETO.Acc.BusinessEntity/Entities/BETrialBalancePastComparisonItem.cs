using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalancePastComparisonItem です。</summary>
    [Serializable]
    public class BETrialBalancePastComparisonItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalancePastComparisonItem()
        {
        }

        #endregion

        #region プロパティ

        public decimal CompositionRatio { get; set; }
        public decimal Money { get; set; }
        public decimal YearToYearComparison { get; set; }

        #endregion

        #region メソッド

        public decimal GetBeforeMergeAxisMoney(object value)
        {
            throw new NotImplementedException();
        }

        public void SetBeforeMergeAxisMoneyInfo(CalcType calcType, decimal value, decimal value2)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
