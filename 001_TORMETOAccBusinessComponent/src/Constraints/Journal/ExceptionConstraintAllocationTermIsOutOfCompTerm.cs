/*
 * Rejects an allocation journal whose aggregation period reaches outside the company's accounting
 * period. It compares the period start with XComp.Comp.StartDate and the period end with
 * XComp.Comp.EndDate. The method context is cast to BCJournalMethodContextJournalBase to reach the
 * company data, and the target must be a BEJournal.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 仕訳配賦の集計期間が会計期間外です ）
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：入力プログラム区分が配賦で、集計開始日付または集計終了日付が会計期間外に指定されている</para>
    /// </remarks>
    sealed class ExceptionConstraintAllocationTermIsOutOfCompTerm : IBusinessConstraint
    {
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage =
            "仕訳配賦の集計開始日付または集計終了日付が会計期間外です。";

        /// <summary>
        /// ビジネスポリシーをチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BEJournal target = methodContext.Target as BEJournal;

            BCJournalMethodContextJournalBase context = methodContext as BCJournalMethodContextJournalBase;

            if (target == null || target.JournalHeader.InputProgramClass != InputProgramClass.Allocation)
            {
                return;
            }

            //仕訳配賦で、集計期間が会計期間外に指定されている

            if (context.XComp.Comp.StartDate > target.JournalAllocation.CalcPeriodFrom ||
                context.XComp.Comp.EndDate < target.JournalAllocation.CalcPeriodTo)
            {
                // Both boundaries are inclusive. A period identical to the accounting period
                // passes, while a start one day before StartDate or an end one day after EndDate
                // throws.
                throw new TormetoBCException(ErrorMessage);
            }
        }
    }
}
