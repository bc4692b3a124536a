/*
 * Rejects a Keiri-family journal (Keiri, KeiriFpcSlip or KeiriPcClose) in which some journal row
 * has a non-zero tax rate on both its own tax class and its matching tax class. Rates are looked
 * up in context.TaxClassDictionary, keyed by the row's TaxClassId and MatchTaxClassId. A missing
 * context, target, XComp or dictionary makes the check pass silently rather than fail.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 制約エラーのチェック( 貸借両方に税率が0でない税区分は指定できません )
    /// </summary>
    /// <remarks>
    /// <para>制約エラー条件：入力プログラム区分が経理で、仕訳明細の貸借両方の税区分の税率が0でない</para>
    /// </remarks>
    sealed class ExceptionConstraintDrCrTaxMoney : IBusinessConstraint
    {
        /// <summary>
        /// ビジネスポリシーをチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextJournalBase context = methodContext as BCJournalMethodContextJournalBase;

            BEJournal target = methodContext.Target as BEJournal;

            if (context == null || target == null || context.XComp == null || context.TaxClassDictionary == null)
            {
                return;
            }

            //入力プログラム区分が経理

            if (target.JournalHeader.InputProgramClass != InputProgramClass.Keiri &&
                target.JournalHeader.InputProgramClass != InputProgramClass.KeiriFpcSlip &&
                target.JournalHeader.InputProgramClass != InputProgramClass.KeiriPcClose)
            {
                return;
            }

            //------------------------------------

            bool result = target.JournalDataList.Exists(data =>
            {
                BETaxClass dataTaxClass = context.TaxClassDictionary[data.TaxClassId];

                BETaxClass matchTaxClass = context.TaxClassDictionary[data.MatchTaxClassId];

                return (dataTaxClass.Rate != decimal.Zero && matchTaxClass.Rate != decimal.Zero);
            });

            if (result == true)
            {
                // The exception is raised with EventLogEntryType.Warning severity, unlike the
                // allocation checks, which use the one-argument constructor.
                throw new TormetoBCException(string.Format("仕訳ヘッダーの入力プログラム区分に [{0}] が設定されています。" + System.Environment.NewLine + "貸借両方に税率が0でない税区分を指定できません。",
                    InputProgramClassEx.ToStringEx(target.JournalHeader.InputProgramClass)), System.Diagnostics.EventLogEntryType.Warning);
            }
        }
    }
}
