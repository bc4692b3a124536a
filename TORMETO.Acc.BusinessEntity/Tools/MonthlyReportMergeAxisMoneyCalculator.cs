/*
 * Lines up the sign of account amounts with the debit/credit side of a trial balance axis row when
 * monthly report rows are merged. GetCalcKmkAttributeKind puts an account into one of three
 * direction kinds based on its attribute groups. RequiresNegateKmkRow uses that kind to decide
 * whether a balance must be negated before it is added, and Execute applies the same side
 * comparison to a single amount.
 */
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
            // For example, an axis on the debit side given a credit-side amount of 500 returns
            // -500.
            return trialBalanceAxis.DrCrMode == drCrMode ? money : decimal.Negate(money);
        }

        /// <summary>
        /// 科目の金額の向き（BCTrialBalance の科目行と同じ分け方）: 損益の中間項目で総資産にも属する科目は Gensen（借方の向き）、
        /// 損益の中間項目で売上・販管費の中間項目にも属する科目は Suii（貸方の向き）、ほかは Hi（科目の貸借の向き）。
        /// </summary>
        public static TrialBalanceAxisBaseCalcKmkAttributeKind GetCalcKmkAttributeKind(BEKmk kmk)
        {
            // This check runs first, so an account that is in the total assets group and also in a
            // sales or expense middle-item group is treated as Gensen.
            if (kmk.IsGroupType(KmkAttributeGroupType.IncomeMiddleItem) && kmk.IsGroupType(KmkAttributeGroupType.TotalAssets))
            {
                return TrialBalanceAxisBaseCalcKmkAttributeKind.Gensen;
            }
            if (kmk.IsGroupType(KmkAttributeGroupType.IncomeMiddleItem)
                && (kmk.IsGroupType(KmkAttributeGroupType.SalesMiddleItem) || kmk.IsGroupType(KmkAttributeGroupType.AdministrativeExpensesMiddleItem)))
            {
                return TrialBalanceAxisBaseCalcKmkAttributeKind.Suii;
            }
            return TrialBalanceAxisBaseCalcKmkAttributeKind.Hi;
        }

        /// <summary>
        /// 科目行に残高を足すとき符号を反転するか（value: 残高の科目の貸借）。Gensen は貸方、Suii は借方の残高を、Hi は行の科目と貸借が違う残高を反転します。
        /// </summary>
        public static bool RequiresNegateKmkRow(BEKmk kmk, object value)
        {
            // value must be a boxed DrCrMode or its underlying type, or the unboxing cast throws.
            DrCrMode drCrMode = (DrCrMode)value;
            switch (GetCalcKmkAttributeKind(kmk))
            {
                case TrialBalanceAxisBaseCalcKmkAttributeKind.Gensen:
                    return drCrMode == DrCrMode.Cr;
                case TrialBalanceAxisBaseCalcKmkAttributeKind.Suii:
                    return drCrMode == DrCrMode.Dr;
                default:
                    // For Hi, a balance on the same side as the account is added as it is.
                    return kmk.DrCrMode != drCrMode;
            }
        }

        #endregion
    }
}
