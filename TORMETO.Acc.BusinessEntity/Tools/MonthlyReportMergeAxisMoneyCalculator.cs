using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MonthlyReportMergeAxisMoneyCalculator の補助機能です。</summary>
    public static class MonthlyReportMergeAxisMoneyCalculator
    {
        #region メソッド

        /// <summary>
        /// 合算する科目の金額を軸の貸借区分に合わせます。貸借区分が同じなら足し、異なれば引く金額（符号を反転した金額）を返します。
        /// </summary>
        public static decimal Execute(BETrialBalanceAxis trialBalanceAxis, DrCrMode drCrMode, decimal money)
        {
            return trialBalanceAxis.DrCrMode == drCrMode ? money : decimal.Negate(money);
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
