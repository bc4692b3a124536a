/*
 * Rejects a journal in which some row has TaxCalcMode.NoCalc together with a non-zero TaxMoney.
 * The check runs for every input program class, and a missing context, target or XComp makes it
 * pass silently.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 消費税額が指定できません )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：仕訳明細の税計算モードが無税で、消費税額が入力されている</para>
    /// </remarks>
    sealed class ExceptionConstraintTaxMoney : IBusinessConstraint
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
                return;
            }

            //仕訳明細の税計算モードが無税で、消費税額が入力されている

            BEJournalData journalData = target.JournalDataList.Find(data =>
                data.TaxCalcMode == TaxCalcMode.NoCalc && data.TaxMoney != decimal.Zero);

            // journalData is the first matching row, so the message always shows the NoCalc mode's
            // text. For example, a NoCalc row with TaxMoney 100 throws and one with 0 passes.
            if (journalData != null)
            {
                throw new TormetoBCException(string.Format("仕訳明細の税計算モードに [{0}] が設定されています。" + System.Environment.NewLine + "消費税額は指定できません。",
                    TaxCalcModeEx.ToStringEx(journalData.TaxCalcMode)));
            }
        }
    }
}
