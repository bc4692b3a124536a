/*
 * Throws a TormetoBCException, instead of recording a constraint error, when any journal line has
 * a nonzero TaxMoney under a tax class whose Rate is 0.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;


namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    internal sealed class ExceptionConstraintExistTaxMoneyNoRate : IBusinessConstraint
    {
        #region IBusinessConstraint メンバ

        /// <summary>
        /// 仕訳に対して税率が0の税区分かつ、消費税額が入力されていないことをチェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextJournalBase context = methodContext as BCJournalMethodContextJournalBase;
            BEJournal journal = context.Target as BEJournal;

            if (context == null || journal == null)
            {
                // A wrong context type or a non-journal Target throws as a bad argument.
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            // The first offending line ends the loop by throwing. A line whose TaxClassId is not
            // in TaxClassDictionary is skipped.
            journal.JournalDataList.ForEach(journalData =>
                {
                    BETaxClass taxClass;
                    if (context.TaxClassDictionary.TryGetValue(journalData.TaxClassId, out taxClass) &&
                        taxClass.Rate == 0 && journalData.TaxMoney != 0)
                    {
                        // Both placeholders receive the line's DrCrMode text from DrCrModeEx.
                        throw new TormetoBCException(string.Format("税率が0の{0}税区分に対し、{0}消費税額が入力されています。", DrCrModeEx.ToStringEx(journalData.DrCrMode)));
                    }
                });
        }

        #endregion
    }
}
