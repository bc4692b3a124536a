/*
 * Rejects saving a journal whose header number is already in use, for companies set to unique
 * journal numbering. Check needs a journal method context whose target is a journal. It returns
 * early when no check applies, and otherwise asks the journal data access object whether the
 * number exists.
 */
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 伝票番号を一意にする会社で、伝票番号がほかの伝票と重複していないことをチェックします。
    /// </summary>
    internal sealed class ConstraintJournalNumberUnique : IBusinessConstraint
    {
        /// <summary>エラー種類コード</summary>
        private const string ErrorCode = "010";

        /// <summary>エラーメッセージ</summary>
        private const string ErrorMessage = "伝票番号 '{0}' はすでにほかの伝票で使われています。";

        /// <summary>
        /// 伝票番号の重複をチェックします。番号が未採番（0）の伝票はチェックしません。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            var context = methodContext as BCJournalMethodContextBase;
            var journal = methodContext.Target as BEJournal;
            if (context == null || journal == null)
            {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }
            // The short-circuit order matters: XComp is read only after RetrieveXComp returns
            // true, and a number of 0 skips both calls.
            if (journal.JournalHeader.Number == 0 || !context.RetrieveXComp()
                || context.XComp.Comp.JournalNumberMode != JournalNumberMode.Unique)
            {
                return;
            }
            if (DAFactory.Instance.CreateDAJournal().ExistsNumber(journal.JournalHeader))
            {
                // A duplicate is reported as constraint error 010 rather than thrown.
                methodContext.SetConstraintError(ErrorCode, string.Format(ErrorMessage, journal.JournalHeader.Number));
            }
        }
    }
}
