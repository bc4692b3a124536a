using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MonthlyReportMergeAxisMoneyCalculator の補助機能です。</summary>
    public static class MonthlyReportMergeAxisMoneyCalculator
    {
        #region メソッド

        public static decimal Execute(BETrialBalanceAxis trialBalanceAxis, object value, object value2)
        {
            throw new NotImplementedException();
        }

        public static TrialBalanceAxisBaseCalcKmkAttributeKind GetCalcKmkAttributeKind(BEKmk kmk)
        {
            throw new NotImplementedException();
        }

        public static bool RequiresNegateKmkRow(BEKmk kmk, object value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
