/*
 * Records error 503 when a journal is approved, or its approval released, by the same area user
 * who entered it, unless the company's ApprovalUserMode allows this. The approver id comes from
 * the BEJournalApprove target and the entering user's id from the BEJournal source header. Both
 * ids are looked up in AreaUserList, and if either user is absent the check passes.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;


namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 承認者と入力者が同一で自分自身では承認できない制約
    /// </summary>
    internal sealed class ConstraintSelfApproval : IBusinessConstraint
    {
        #region 定数

        /// <summary>
        /// エラーコード
        /// </summary>
        private const string ErrorCode = "503";

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage = "自分入力仕訳は [承認できない] に設定されているため、{0}できません。";

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// [対応する領域情報]の[承認者ユーザーを認める]を基に、入力者と承認者の同一性チェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextJournalApprove context = methodContext as BCJournalMethodContextJournalApprove;
            BEJournalApprove beJournalApprove = methodContext.Target as BEJournalApprove;
            BEJournal beJournal = methodContext.Source as BEJournal;

            if (context == null || beJournal == null
                || beJournalApprove == null || context.XComp == null
                || context.AreaUserList == null)
            {
                // A missing context, target, source, XComp or area user list throws as a bad
                // argument.
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            // 領域設定の承認ユーザーを認める場合、精査しない
            if (context.XComp.Comp.ApprovalUserMode)
            {
                return;
            }

            // 承認者が領域に無ければ、精査しない
            BEAreaUser approvalAreaUser = context.AreaUserList.Find(
                delegate(BEAreaUser user)
                { return user.Id == beJournalApprove.ApprovalAreaUserId; }
            );

            if (approvalAreaUser == null)
            {
                return;
            }

            // 入力者が領域に無ければ、精査しない
            BEAreaUser inputAreaUser = context.AreaUserList.Find(
                delegate(BEAreaUser user)
                { return user.Id == beJournal.JournalHeader.InputAreaUserId; }
            );

            if (inputAreaUser == null)
            {
                return;
            }


            // 入力者と承認者の同一性確認
            if (approvalAreaUser == inputAreaUser)
            {
                // The two Find results are compared by reference. Equal ids always resolve to the
                // same first-matching list entry, so this amounts to an id comparison.
                methodContext.SetConstraintError(ErrorCode, string.Format(ErrorMessage, context.IsApproved ? "承認" : "承認解除"));
            }
        }

        #endregion
    }
}
