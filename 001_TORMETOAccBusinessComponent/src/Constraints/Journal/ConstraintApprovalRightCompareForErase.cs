/*
 * Blocks deletion of a journal when the logged-on user fails the context's approval check against
 * the journal header. Check loads the company, area users and logged-on user through the context,
 * and it skips the rule when any load fails or the header's rank is None. It sets error 504 when
 * CheckApproval returns false.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal {
    /// <summary>
    /// 削除する伝票の承認権を確認します。
    /// </summary>
    class ConstraintApprovalRightCompareForErase : IBusinessConstraint {
        const String ErrorCode = "504";
        const String ErrorMessage = @"伝票を承認したユーザーと承認権レベルが同じかまたは低いため、削除できません。";

        /// <summary>
        /// ビジネス制約チェックを行います。
        /// </summary>
        /// <param name="methodContext">メソッド コンテキスト</param>
        public void Check(BCMethodContext methodContext) {
            // 不明なメソッド コンテキスト タイプの場合は エラー
            BCJournalMethodContextJournalBase context = methodContext as BCJournalMethodContextJournalBase;
            BEJournal target = methodContext.Source as BEJournal;
            if (context == null || target == null) {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            // 事業所情報の取得に失敗した場合はチェックしない
            if (context.RetrieveXComp() == false || context.RetrieveAreaUser() == false || context.RetrieveLogOnAreaUser(true) == false) {
                return;
            }

            // 現金出納帳 現預金仕訳の場合はチェックしない
            if (target.JournalHeader.ApprovalRank == ApprovalRank.None) {
                return;
            }

            // 承認チェック
            if (context.CheckApproval(target.JournalHeader, context.LogOnAreaUser) == false) {
                methodContext.SetConstraintError(ErrorCode, ErrorMessage);
            }
        }
    }
}
