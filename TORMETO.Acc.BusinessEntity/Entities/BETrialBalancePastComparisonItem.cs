/*
 * Serializable past-comparison cell holding Money, CompositionRatio and YearToYearComparison, plus
 * a private pre-merge axis money record. The record is set from a CalcType and two amounts and
 * read back for a given PaperType. Unlike BETrialBalanceMonthlyItem, this type has no ExistsMoney
 * method.
 */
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

        #region フィールド

        /// <summary>
        /// Null until SetBeforeMergeAxisMoneyInfo is called; while it is null the getter returns
        /// zero.
        /// </summary>
        private BETrialBalanceAxisBaseReportMoneyInfo m_BeforeMergeAxisMoneyInfo;

        #endregion

        #region プロパティ

        public decimal CompositionRatio { get; set; }
        public decimal Money { get; set; }
        public decimal YearToYearComparison { get; set; }

        #endregion

        #region メソッド

        /// <summary>軸の合算前の金額（用紙区分と集計方法に応じた発生金額または残高金額）を取得します。</summary>
        public decimal GetBeforeMergeAxisMoney(PaperType paperType)
        {
            return m_BeforeMergeAxisMoneyInfo == null ? decimal.Zero : m_BeforeMergeAxisMoneyInfo.GetMoney(paperType);
        }

        /// <summary>軸の合算前の発生金額と残高金額を設定します。</summary>
        public void SetBeforeMergeAxisMoneyInfo(CalcType calcType, decimal occurMoney, decimal totalMoney)
        {
            // Replaces any earlier record, so only the last call counts.
            m_BeforeMergeAxisMoneyInfo = new BETrialBalanceAxisBaseReportMoneyInfo(calcType, occurMoney, totalMoney);
        }

        #endregion
    }
}
