/*
 * Rejects an allocation journal whose aggregation period starts after it ends, throwing
 * TormetoBCException with the fixed ErrorMessage. Other input program classes and non-BEJournal
 * targets pass.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 仕訳配賦の集計期間が正しくありません )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：入力プログラム区分が配賦で、集計開始日付が集計終了日付より後に指定されている</para>
    /// </remarks>
    sealed class ExceptionConstraintAllocationTerm : IBusinessConstraint
    {
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage =
            "仕訳配賦の集計終了日付が集計開始日付より前に指定されています。";

        /// <summary>
        /// ビジネスポリシーをチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BEJournal target = methodContext.Target as BEJournal;

            if (target == null || target.JournalHeader.InputProgramClass != InputProgramClass.Allocation)
            {
                return;
            }

            //仕訳配賦で、集計開始日付が集計終了日付より後に指定されている

            if (target.JournalAllocation.CalcPeriodFrom > target.JournalAllocation.CalcPeriodTo)
            {
                // The comparison is strict, so equal From and To dates form a valid one-day
                // period. A From of day 10 with a To of day 1 in the same month reaches this
                // throw.
                throw new TormetoBCException(ErrorMessage);
            }
        }
    }
}
