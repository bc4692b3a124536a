/*
 * Both constraints record error 503 when the approving area user's ApprovalRight is NoApproval.
 * Each looks the approver up by id in the context's AreaUserList and passes silently if no user
 * matches. ConstraintApprovalRight reads the approver id from a BEJournalApprove target, needs a
 * BEJournal source, and words its message by IsApproved. ConstraintApprovalRightForCreate takes
 * the id in its constructor, works on an input-slip context and uses a fixed approval message.
 * Neither checks ProgramLevel or compares levels; ConstraintApprovalRankCompare does that.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 該当領域ユーザーに対して承認権がない場合の制約
    /// </summary>
    internal sealed class ConstraintApprovalRight : IBusinessConstraint
    {
        #region 定数

        /// <summary>
        /// エラーコード
        /// </summary>
        private const string ErrorCode = "503";

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage = "仕訳承認権がないため、{0}できません。";

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// 入力者の領域の承認権をもとに、承認可能かチェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextJournalApprove context = methodContext as BCJournalMethodContextJournalApprove;
            BEJournalApprove beJournalApprove = methodContext.Target as BEJournalApprove;
            BEJournal beJournalHeader = methodContext.Source as BEJournal;

            // A missing context, source, target or area user list throws instead of counting as a
            // rule failure.
            if (context == null || beJournalHeader == null || beJournalApprove == null || 
                context.AreaUserList == null)
            {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            // 承認するユーザーが領域に無ければ、精査しない
            BEAreaUser areaUser = context.AreaUserList.Find(delegate(BEAreaUser user)
                 { return user.Id == beJournalApprove.ApprovalAreaUserId; });

            if (areaUser == null)
            {
                return;
            }

            // 承認不可であれば制約エラー
            if (areaUser.ApprovalRight == ApprovalLevel.NoApproval )
            {
                // Any ApprovalRight other than NoApproval passes here, however low it is.
                methodContext.SetConstraintError(ErrorCode, string.Format(ErrorMessage, context.IsApproved ? "承認" : "承認解除"));
            }
        }

        #endregion
    }

    /// <summary>
    /// 該当領域ユーザーに対して承認権がない場合の制約
    /// </summary>
    /// <remarks>仕訳の新規登録時に利用するため insert region 内に定義</remarks>
    public class ConstraintApprovalRightForCreate : IBusinessConstraint
    {
        #region 定数

        /// <summary>
        /// エラーコード
        /// </summary>
        private const string ErrorCode = "503";

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage = "仕訳承認権がないため、承認できません。";

        #endregion
        #region フィールド

        /// <summary>
        /// 承認者の領域ユーザーID
        /// </summary>
        private int m_ApprovalAreaUserId;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="approvalAreaUserId">承認者の領域ユーザー</param>
        public ConstraintApprovalRightForCreate(int approvalAreaUserId)
        {
            // The id is kept for every later Check on this instance.
            m_ApprovalAreaUserId = approvalAreaUserId;        
        }

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// 入力者の領域の承認権をもとに、承認可能かチェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            // Checks whether the context is an input-slip context. An invalid-operation exception
            // is thrown when it is not.
            BCJournalMethodContextInputSlipBase context = methodContext as BCJournalMethodContextInputSlipBase;
            if (context == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("context");                
            }

            // Only AreaUserList is read below, so XComp is not required by this variant.
            if (context.AreaUserList == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("AreaUserList");
            }

            // 承認するユーザーが領域に無ければ、精査しない
            BEAreaUser areaUser = context.AreaUserList.Find(delegate(BEAreaUser user)
                 { return user.Id == m_ApprovalAreaUserId; });

            if (areaUser == null)
            {
                return;
            }

            // 承認不可であれば制約エラー
            if (areaUser.ApprovalRight == ApprovalLevel.NoApproval )
            {
                // The fixed message always says approval, whatever the operation.
                methodContext.SetConstraintError(ErrorCode, ErrorMessage);
            }
        }

        #endregion
    }
}
