/*
 * Carries the amounts for one trial balance axis cell: an occurrence amount and a balance amount,
 * with the calculation type fixed at construction. AddMoney accumulates both when items are
 * grouped. GetMoney picks one of the two through IsOccur, which in turn uses IsBalanceSheet;
 * BETrialBalanceAxis also calls IsBalanceSheet.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceAxisBaseReportMoneyInfo です。</summary>
    [Serializable]
    public class BETrialBalanceAxisBaseReportMoneyInfo : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalanceAxisBaseReportMoneyInfo()
        {
        }

        /// <summary>集計方法、発生金額、残高金額を指定して作成します。</summary>
        public BETrialBalanceAxisBaseReportMoneyInfo(CalcType calcType, decimal occurMoney, decimal totalMoney)
        {
            m_CalcType = calcType;
            m_OccurMoney = occurMoney;
            m_TotalMoney = totalMoney;
        }

        #endregion

        #region フィールド

        private CalcType m_CalcType;
        private decimal m_OccurMoney;
        private decimal m_TotalMoney;

        #endregion

        #region メソッド

        /// <summary>発生金額と残高金額を足し込みます（部門グループの集計）。</summary>
        public void AddMoney(decimal occurMoney, decimal totalMoney)
        {
            // Example: an item made with 100 and 500, then given 20 and 30, holds 120 and 530.
            m_OccurMoney += occurMoney;
            m_TotalMoney += totalMoney;
        }

        /// <summary>
        /// 用紙区分と集計方法に応じた金額を取得します。
        /// 集計方法が発生なら発生金額、それ以外では貸借対照表の科目は常に残高金額、それ以外は集計方法が決算か貸借対照表のみ累計のとき発生金額、そうでなければ残高金額です。
        /// </summary>
        public decimal GetMoney(PaperType paperType)
        {
            return IsOccur(m_CalcType, paperType) ? m_OccurMoney : m_TotalMoney;
        }

        /// <summary>貸借対照表の用紙区分かどうかを判定します。</summary>
        internal static bool IsBalanceSheet(PaperType paperType)
        {
            return paperType == PaperType.BSType01 || paperType == PaperType.Bs;
        }

        /// <summary>用紙区分と集計方法から、発生金額を表示するかどうかを判定します（月次推移表の発生は貸借対照表も発生、貸借対照表のみ累計は損益計算書などが発生）。</summary>
        internal static bool IsOccur(CalcType calcType, PaperType paperType)
        {
            // Traces: Occur with Bs gives true, and AccountPeriod with a paper type that is not a
            // balance sheet gives true. TotalOnlyBalanceSheet with Bs gives false, so GetMoney
            // returns the balance amount.
            return calcType == CalcType.Occur || (!IsBalanceSheet(paperType) && (calcType == CalcType.AccountPeriod || calcType == CalcType.TotalOnlyBalanceSheet));
        }

        #endregion
    }
}
