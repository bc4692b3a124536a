/*
 * For allocation journals, requires every journal row to use TaxCalcMode.NoCalc. The first row
 * with any other mode causes a throw whose message names both the program class and the required
 * mode. Non-allocation journals pass. A missing context, target or XComp raises an argument
 * exception before the class is examined.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 税計算モードが想定と異なっています )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：入力プログラム区分が配賦で、仕訳明細の税計算モードが無税以外</para>
    /// </remarks>
    sealed class ExceptionConstraintTaxCalcMode : IBusinessConstraint
    {
        /// <summary>
        /// ビジネスポリシーをチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextJournalBase context = methodContext as BCJournalMethodContextJournalBase;

            BEJournal target = methodContext.Target as BEJournal;

            if (context == null || target == null || context.XComp == null)
            {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            //入力プログラム区分が配賦

            if (target.JournalHeader.InputProgramClass != InputProgramClass.Allocation)
            {
                return;
            }

            //仕訳明細の税計算モードが無税以外

            if (target.JournalDataList.Find(data =>
                data.TaxCalcMode != TaxCalcMode.NoCalc) != null)
            {
                // An allocation journal with no rows passes, since Find then finds nothing.
                throw new TormetoBCException(string.Format("仕訳ヘッダーの入力プログラム区分に [{0}] が設定されています。" + System.Environment.NewLine + "仕訳明細の税計算モードに [{1}] を指定してください。",
                    InputProgramClassEx.ToStringEx(target.JournalHeader.InputProgramClass),
                    TaxCalcModeEx.ToStringEx(TaxCalcMode.NoCalc)));
            }
        }
    }
}
