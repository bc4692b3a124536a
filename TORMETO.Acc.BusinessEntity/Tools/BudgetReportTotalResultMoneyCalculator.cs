using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BudgetReportTotalResultMoneyCalculator です。</summary>
    [Serializable]
    public class BudgetReportTotalResultMoneyCalculator
    {
        #region コンストラクタ

        public BudgetReportTotalResultMoneyCalculator()
        {
        }

        public BudgetReportTotalResultMoneyCalculator(object value, List<BEBudgetReport> listBEBudgetReport, List<BEHojoSimple> listBEHojoSimple, List<BEKmk> listBEKmk)
        {
            throw new NotImplementedException();
        }

        public BudgetReportTotalResultMoneyCalculator(IEnumerable<BEBudgetReport> iEnumerableBEBudgetReport, IEnumerable<BEKmk> iEnumerableBEKmk)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public BusinessResult BusinessResult { get; set; }
        public DatabaseCollationType Collation { get; set; }

        #endregion

        #region メソッド

        public decimal Execute(BEBudgetComparisonReport budgetComparisonReport)
        {
            throw new NotImplementedException();
        }

        public decimal Execute(int value, object value1 = null)
        {
            throw new NotImplementedException();
        }

        public bool ExistsMoney(object value)
        {
            throw new NotImplementedException();
        }

        public bool ExistsMoney(object value, object value1)
        {
            throw new NotImplementedException();
        }

        public void SetTotalCalcThisYearKmkHojoZanList(List<BEZanCalc> listBEZanCalc)
        {
            throw new NotImplementedException();
        }

        public void StoreBudgetReport(List<BEBudgetReport> listBEBudgetReport)
        {
            throw new NotImplementedException();
        }

        public void StoreTotalCalcThisYearKmkSummanryZanItems(IEnumerable<BESummaryTotalResultItem> iEnumerableBESummaryTotalResultItem)
        {
            throw new NotImplementedException();
        }

        public void StoreTotalCalcThisYearKmkZanCalcs(IEnumerable<BEZanCalc> iEnumerableBEZanCalc)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
