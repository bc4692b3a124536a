/*
 * Rejects an allocation journal whose allocation source account ID (JournalAllocation.KmkId) is 0,
 * throwing TormetoBCException. Journals of any other input program class pass unchecked, as do
 * targets that are not a BEJournal.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 仕訳配賦の配賦元科目IDが設定されていません )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：入力プログラム区分が配賦で、配賦元科目IDが0</para>
    /// </remarks>
    sealed class ExceptionConstraintAllocationNotSetKmkId : IBusinessConstraint
    {
        /// <summary>
        /// ビジネスポリシーをチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BEJournal target = methodContext.Target as BEJournal;

            // The as-cast yields null for any other target type, and the || short-circuit then
            // keeps JournalHeader from being read.
            if (target == null || target.JournalHeader.InputProgramClass != InputProgramClass.Allocation)
            {
                return;
            }

            //仕訳配賦で、配賦元科目IDが0

            if (target.JournalAllocation.KmkId == 0)
            {
                // The message shows the header's input program class as text through
                // InputProgramClassEx.ToStringEx; any non-zero KmkId passes.
                throw new TormetoBCException(string.Format("仕訳ヘッダーの入力プログラム区分に [{0}] が設定されています。" + System.Environment.NewLine + "仕訳配賦の配賦元科目IDを指定してください。",
                    InputProgramClassEx.ToStringEx(target.JournalHeader.InputProgramClass)));
            }
        }
    }
}
