/*
 * Serializable cell of a monthly trial-balance row, holding a column number, Money and Ratio, plus
 * a private pre-merge axis money record. The setter builds that record from a CalcType and two
 * amounts. The getter reads it for a given PaperType, and ExistsMoney combines it with Money.
 */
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

        #region フィールド

        /// <summary>
        /// Null until SetBeforeMergeAxisMoneyInfo is called; being private, only that method can
        /// change it.
        /// </summary>
        private BETrialBalanceAxisBaseReportMoneyInfo m_BeforeMergeAxisMoneyInfo;

        #endregion

        #region プロパティ

        public int ColumnNumber { get; set; }
        public decimal Money { get; set; }
        public decimal Ratio { get; set; }

        #endregion

        #region メソッド

        /// <summary>金額（または合算前の金額）が 0 以外かどうかを判定します。</summary>
        public bool ExistsMoney(PaperType paperType)
        {
            // Example: Money 0 with a stored pre-merge amount of 500 for this paperType gives
            // true; Money 0 with no stored record gives false.
            return Money != decimal.Zero || GetBeforeMergeAxisMoney(paperType) != decimal.Zero;
        }

        /// <summary>軸の合算前の金額（用紙区分と集計方法に応じた発生金額または残高金額）を取得します。</summary>
        public decimal GetBeforeMergeAxisMoney(PaperType paperType)
        {
            // Returns zero while no record has been set, so callers never need a null check.
            return m_BeforeMergeAxisMoneyInfo == null ? decimal.Zero : m_BeforeMergeAxisMoneyInfo.GetMoney(paperType);
        }

        /// <summary>軸の合算前の発生金額と残高金額を設定します。</summary>
        public void SetBeforeMergeAxisMoneyInfo(CalcType calcType, decimal occurMoney, decimal totalMoney)
        {
            // Each call makes a new record and replaces the old one, so only the last call counts.
            m_BeforeMergeAxisMoneyInfo = new BETrialBalanceAxisBaseReportMoneyInfo(calcType, occurMoney, totalMoney);
        }

        #endregion
    }
}
