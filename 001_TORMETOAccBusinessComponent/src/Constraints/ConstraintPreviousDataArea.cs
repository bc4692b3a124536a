/*
 * Holds constraints that compare the current data area with the previous-year area, or check the
 * user's registration in that area. ConstraintPreviousDataArea is a template: its Check casts to
 * IPreviousAndCurrentDataAreaMethodContext, calls the subclass's CheackCore, and raises the error
 * number and message that CheackCore stored when it returns false. The other classes implement
 * IBusinessConstraint directly and raise their own errors. In several of them a failed retrieval
 * ends the check without an error.
 */
using System;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// 領域の継続チェック
    /// </summary>
    internal abstract class ConstraintPreviousDataArea : IBusinessConstraint
    {
        /// <summary>
        /// エラーナンバー
        /// </summary>
        protected string m_ErrorNumber = string.Empty;
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        protected string m_ErrorMessage = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConstraintPreviousDataArea()
            : base()
        { }

        /// <summary>
        /// チェック
        /// </summary>
        /// <param name="methodContext"></param>
        public void Check(BCMethodContext methodContext)
        {
            // A context that does not implement the interface skips the check with no error.
            IPreviousAndCurrentDataAreaMethodContext context = methodContext as IPreviousAndCurrentDataAreaMethodContext;
            if (context == null)
                return;

            // Subclasses must fill m_ErrorNumber and m_ErrorMessage before returning false, since
            // those fields are what gets reported.
            if (!CheackCore(context))
                methodContext.SetConstraintError(m_ErrorNumber, m_ErrorMessage);
        }

        /// <summary>
        /// チェック処理
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected abstract bool CheackCore(IPreviousAndCurrentDataAreaMethodContext context);
    }

    /// <summary>
    /// 異会社IDチェック
    /// </summary>
    internal class ConstraintDifferenceChainId : ConstraintPreviousDataArea
    {
        internal ConstraintDifferenceChainId() { }

        protected override bool CheackCore(IPreviousAndCurrentDataAreaMethodContext context)
        {
            // If either area cannot be retrieved there is nothing to compare, so the check passes.
            if (!context.RetrieveCurrentDataArea()) return true;
            if (!context.RetrievePreviousDataArea()) return true;

            // Areas with different company chain IDs raise error 019.
            if (context.CurrentDataArea.CompanyChainId != context.PreviousDataArea.CompanyChainId)
            {
                m_ErrorMessage = ErrorMessageConstraint.GetCompChainIdMessage2;
                m_ErrorNumber = "019";
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 過年会計期間チェック
    /// </summary>
    internal sealed class ConstraintChainPastCompTerm : IBusinessConstraint
    {
        private const string ErrorMessage = "[過年度会計期間] が正しく設定されていないため、集計できません。";

        public ConstraintChainPastCompTerm() { }

        public void Check(BCMethodContext methodContext)
        {
            BCReportMethodContext context = methodContext as BCReportMethodContext;
            BEAccCondition condition = context.Condition as BEAccCondition;

            context.RetrieveXComp();
            context.RetrievePastCompTerm();
            // 出力条件の期間順に並び替え
            condition.IntervalList.Sort((item1, item2) => ((int)item1.DateFrom - (int)item2.DateFrom));
            // If the company's start date is later than the earliest interval's start, the output
            // reaches before the current term, so past terms must exist and chain correctly.
            // Output that starts on or after the start date needs no past terms. The sort above
            // leaves the condition's list reordered for later code.
            if (IntDate.Compare(context.XComp.Comp.StartDate, condition.IntervalList[0].DateFrom) > 0)
            {
                // Raises error 016 when no past terms are registered or BEPastCompTerm.CheckChain
                // rejects them.
                if (context.PastCompTermList.Count <= 0
                    || !BEPastCompTerm.CheckChain(context.XComp, context.PastCompTermList))
                    methodContext.SetConstraintError("016", ErrorMessage);
            }
        }
    }

    /// <summary>
    /// 累計会計期間チェック
    /// </summary>
    internal class ConstraintChainPreviousCompTerm : ConstraintPreviousDataArea
    {
        private readonly string ErrorMessage = "前年の会計期間と当年の会計期間が連続していません。" + Environment.NewLine + "前年度領域の設定を見直してください。";

        public ConstraintChainPreviousCompTerm() { }

        protected override bool CheackCore(IPreviousAndCurrentDataAreaMethodContext context)
        {
            if (!context.RetrieveCurrentDataArea()) return true;
            if (!context.RetrievePreviousDataArea()) return true;

            // The previous term must end the day before the current term begins. A previous term
            // ending on the last day of a month passes only if the current term starts on the
            // first day of the next month.
            IntDate pTermEnd = (IntDate)context.PreviousDataArea.CompanyTermEnd;
            IntDate cTermStart = (IntDate)context.CurrentDataArea.CompanyTermStart;
            if (pTermEnd.AddDays(1) != cTermStart)
            {
                m_ErrorMessage = ErrorMessage;
                m_ErrorNumber = "016";
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 前年度領域チェック
    /// </summary>
    internal class ConstraintPreviousAreaUser : IBusinessConstraint
    {
        private readonly string ErrorMessage = "前年度領域 '{0}' のユーザーとして登録されていません。" + Environment.NewLine + "前年度領域の設定を見直してください。";

        public ConstraintPreviousAreaUser()
        { }

        public void Check(BCMethodContext methodContext)
        {
            IPreviousAndCurrentDataAreaMethodContext context = methodContext as IPreviousAndCurrentDataAreaMethodContext;
            if (context == null) return;

            // Any failed retrieval ends the check without an error; only a successful user lookup
            // that yields no user raises 018 with the company's previous area name.
            if (!context.RetrieveComp()) return;
            if (!context.RetrievePreviousDataArea()) return;

            // 前年度領域のユーザーかチェック
            if (!context.RetrievePreviousAreaUser()) return;

            if (context.PreviousAreaUser == null)
            {
                // 前年度領域のユーザーではない
                methodContext.SetConstraintError("018", string.Format(ErrorMessage, context.Comp.PreviousAreaName));
            }
        }
    }

    /// <summary>
    /// 集計元領域チェック
    /// </summary>
    internal class ConstraintCalcAreaUser : IBusinessConstraint
    {
        private readonly string ErrorMessage = "集計元領域 '{0}' のユーザーとして登録されていません。" + Environment.NewLine + "集計元領域の設定を見直してください。";

        public ConstraintCalcAreaUser()
        {}

        public void Check(BCMethodContext methodContext)
        {
            IPreviousAndCurrentDataAreaMethodContext context = methodContext as IPreviousAndCurrentDataAreaMethodContext;
            if (context == null) return;

            if (!context.RetrievePreviousDataArea()) return;

            // 集計元領域のユーザーかチェック
            BPContext bpContext = CallContextAccessor.GetBPContext();

            // The session is opened before switching databases and closed in finally, so it is
            // closed even if the lookup throws.
            bpContext.OpenSession();

            try
            {
                // The user lookup then runs against the database named by PreviousDataArea.Name.
                bpContext.ChangeDatabase(context.PreviousDataArea.Name);

                // Here a false retrieval result is itself the error, unlike
                // ConstraintPreviousAreaUser, which tests the loaded user for null.
                if (!context.RetrieveAreaUser())
                {
                    // 集計元領域のユーザーではない
                    methodContext.SetConstraintError("018", string.Format(ErrorMessage, context.PreviousDataArea.Name));
                }
            }
            finally
            {
                bpContext.CloseSession();
            }
        }
    }
}
