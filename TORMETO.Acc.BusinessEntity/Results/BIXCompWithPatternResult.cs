/*
 * Returns company information after an update, along with any trial balance and financial
 * statements patterns made at the same time. UpdateData sets all three together.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIXCompWithPatternResult です。</summary>
    [Serializable]
    public class BIXCompWithPatternResult : AccBusinessResult
    {
        #region コンストラクタ

        /// <summary>
        /// All three properties start null.
        /// </summary>
        public BIXCompWithPatternResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>修正した会社情報</summary>
        public BEXComp XComp { get; set; }
        /// <summary>作成した試算表パターン（作成しなかったときは null）</summary>
        public BETrialBalanceHeader TrialBalanceHeader { get; set; }
        /// <summary>作成した決算書パターン（作成しなかったときは null）</summary>
        public BEFinancialStatementsHeader FinancialStatementsHeader { get; set; }

        #endregion

        #region メソッド

        /// <summary>修正した会社情報と、あわせて作成したパターンを結果に設定します。</summary>
        public void UpdateData(BEXComp xComp, BETrialBalanceHeader trialBalanceHeader, BEFinancialStatementsHeader financialStatementsHeader)
        {
            // All three values are overwritten in one call. A later call with null headers clears
            // headers set before, and xComp is stored as passed without a null check.
            XComp = xComp;
            TrialBalanceHeader = trialBalanceHeader;
            FinancialStatementsHeader = financialStatementsHeader;
        }

        #endregion
    }
}
