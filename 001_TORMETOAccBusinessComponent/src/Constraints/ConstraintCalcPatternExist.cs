/*
 * Reports error "015" when the pattern master of one chosen kind cannot be found. The kind is
 * fixed by the CheckType passed to the constructor. Check calls RetrievePattern, which dispatches
 * to the matching Retrieve method of the report context. Only when that fails does Check call
 * CreateErrorMessage, which maps the same CheckType to a master name for the message, so the two
 * switches have to be kept in step when a member is added.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// マスタの存在チェック（集計パターン以下のみ）
    /// </summary>
    internal sealed class ConstraintCalcPatternExist : IBusinessConstraint
    {
        /// <summary>
        /// Each member selects both the context lookup in RetrievePattern and the name shown in the
        /// error text.
        /// </summary>
        internal enum CheckType
        {
            /// <summary>試算表パターン</summary>
            TrialBalance,
            /// <summary>C/Fパターン</summary>
            CashFlow,
            /// <summary>決算書パターン</summary>
            FinancialStatements,
            /// <summary>資金繰実績パターン</summary>
            Financing,
            /// <summary>決算届パターン</summary>
            FinancialDeliverables
        }
        /// <summary>
        /// {0} takes the master name; for example, CashFlow yields "[キャッシュ・フローパターン] は存在しません。".
        /// </summary>
        private const string ErrorMessageBase = "[{0}] は存在しません。";
        /// <summary>
        /// Set once in the constructor and read by both switches.
        /// </summary>
        private readonly CheckType m_CheckType;

        public ConstraintCalcPatternExist(CheckType type)
        {
            m_CheckType = type;
        }

        /// <summary>
        /// 各パターンを抽出
        /// </summary>
        /// <param name="context">実行コンテキスト</param>
        /// <returns>true:存在する false:存在しない</returns>
        private bool RetrievePattern(BCReportMethodContext context)
        {
            // Starts false, so a CheckType not handled by the switch counts as a missing pattern.
            bool result = false;

            // Each branch calls the context method that loads that kind of pattern and passes on
            // its success flag.
            switch (m_CheckType)
            {
                case CheckType.TrialBalance:
                    result = context.RetrieveTrialBalanceHeader();
                    break;
                case CheckType.CashFlow:
                    result = context.RetrieveCashFlowHeader();
                    break;
                case CheckType.FinancialStatements:
                    result = context.RetrieveFinancialStatementsPattern();
                    break;
                case CheckType.Financing:
                    result = context.RetrieveFinancingHeader();
                    break;
                case CheckType.FinancialDeliverables:
                    result = context.RetrieveFinancialDeliverablesPattern();
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// パターン名のエラーメッセージ作成
        /// </summary>
        private string CreateErrorMessage()
        {
            // Stays empty for a CheckType the switch does not handle, which produces "[]
            // は存在しません。".
            string masterName = string.Empty;

            switch (m_CheckType)
            {
                case CheckType.TrialBalance:
                    {
                        masterName = "試算表パターン";
                        break;
                    }
                case CheckType.CashFlow:
                    {
                        masterName = "キャッシュ・フローパターン";
                        break;
                    }
                case CheckType.FinancialStatements:
                    {
                        masterName = "決算書パターン";
                        break;
                    }
                case CheckType.Financing:
                    {
                        masterName = "資金繰実績パターン";
                        break;
                    }
                case CheckType.FinancialDeliverables:
                    {
                        masterName = "決算届パターン";
                        break;
                    }
                default:
                    break;
            }

            return string.Format(ErrorMessageBase, masterName);
        }

        #region "IBusinessConstraint メンバ"

        /// <summary>
        /// チェック実装メソッド
        /// </summary>
        /// <param name="methodContext">
        /// チェック対象のビジネスコンポーネント
        /// のメソッドから引き渡される引数
        /// </param>
        /// <remarks>詳細は親クラスを参照してください</remarks>
        public void Check(BCMethodContext methodContext)
        {
            // The context must be a BCReportMethodContext because the pattern lookups are called
            // on it.
            BCReportMethodContext context = methodContext as BCReportMethodContext;
            BEAccCondition condition = context.Condition as BEAccCondition;
            bool existence = RetrievePattern(context);

            if (existence == true)
            {
                return;
            }

            string errorMessage = CreateErrorMessage();

            // "015" marks a missing pattern, as distinct from the "013" used by the department
            // checks.
            methodContext.SetConstraintError("015", errorMessage);
        }

        #endregion
    }
}
