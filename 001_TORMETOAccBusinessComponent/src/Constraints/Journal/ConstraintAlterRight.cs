/*
 * Blocks changing or deleting a journal when the logged-on area user's alter right forbids it.
 * Check loads the area info and the logged-on area user through the context's Retrieve methods. It
 * records constraint error 503 instead of throwing when the right is Kitei, or when the right is
 * OwnerOnly and another area user entered the journal.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 変更・削除権が該当しない場合の制約
    /// </summary>
    internal sealed class ConstraintAlterRight : IBusinessConstraint
    {
        #region 定数

        /// <summary>
        /// エラーコード
        /// </summary>
        private const string ErrorCode = "503";

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage = "仕訳変更・削除権がないため、変更・削除できません。";

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// ログインユーザーの所属する領域のユーザーがもつ変更削除権を基に、変更・削除権の該当性をチェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextJournalBase context = methodContext as BCJournalMethodContextJournalBase;
            BEJournal beJournalHeader = context.Source as BEJournal;

            if (context == null || beJournalHeader == null)
            {
                // A context of another type, or a Source that is not a BEJournal, is thrown as a
                // bad argument, unlike the rule failure below, which only records an error.
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            // 領域情報が紐付いているかチェック
            if (!context.RetrieveXComp())
            {
                // If RetrieveXComp returns false, the check ends here and records no error.
                return;
            }

            // ログインユーザーのユーザー情報が紐付いているかチェック
            if(!context.RetrieveLogOnAreaUser(true))
            {
                // A false result also ends the check without an error.
                return;
            }

            // 変更・削除権が該当するかチェック
            if (context.LogOnAreaUser.AlterRight == AlterRight.Kitei ||
                (context.LogOnAreaUser.AlterRight == AlterRight.OwnerOnly &&
                beJournalHeader.JournalHeader.InputAreaUserId != context.LogOnAreaUser.Id) )
            {
                // Example: under OwnerOnly, a journal with InputAreaUserId 7 and a logged-on area
                // user with Id 9 reaches here. If the ids match, or the right is any other value,
                // the check passes.
                methodContext.SetConstraintError(ErrorCode, ErrorMessage);
            }
        }

        #endregion
    }  
}
