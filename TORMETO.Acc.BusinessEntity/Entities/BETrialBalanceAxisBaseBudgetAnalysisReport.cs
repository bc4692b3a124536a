using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceAxisBaseBudgetAnalysisReport です。</summary>
    [Serializable]
    public class BETrialBalanceAxisBaseBudgetAnalysisReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalanceAxisBaseBudgetAnalysisReport()
        {
        }

        public BETrialBalanceAxisBaseBudgetAnalysisReport(BEBudgetReport budgetReport, BEBudgetAnalysisReport budgetAnalysisReport)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public CalcWay CalcWay { get; set; }
        public int ChildKmkIdList { get; set; }
        public bool Deletable { get; set; }
        public DisplayItemType DisplayItemType { get; set; }
        public int Entity { get; set; }
        public List<long> GroupTypeList { get; set; } = new List<long>();
        public BEKmk Kmk { get; set; }

        #endregion

        #region メソッド

        public bool ExistsMoney()
        {
            throw new NotImplementedException();
        }

        public void HideItemCaseOfLock()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
