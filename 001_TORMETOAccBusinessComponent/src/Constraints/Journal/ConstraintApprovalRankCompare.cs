/*
 * Both constraints compare the company's required level for a journal's approval rank with the
 * approver's ApprovalRight. Each finds the approver by id in the context's AreaUserList and skips
 * the check when no user matches or the user's ProgramLevel is 0. It then picks the level for the
 * rank: Kaikei uses ApprovalRank1Level, Buchou 2, Manager 3 and Section 4. It records error 504
 * when that level exceeds the approver's right. ConstraintApprovalRankCompare reads the approver
 * and rank from a BEJournalApprove target. ConstraintApprovalRankCompareForCreate takes them in
 * its constructor and works on an input-slip context.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 仕訳の承認階層と承認者承認権を比較して制約チェック
    /// </summary>
    internal sealed class ConstraintApprovalRankCompare : IBusinessConstraint
    {
        #region 定数

        /// <summary>
        /// エラーコード
        /// </summary>
        private const string ErrorCode = "504";

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage = "{0}で設定されている承認権レベルより低いため、{1}できません。";

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// 承認者の承認権と承認階層を比較し、承認権が高いかチェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextJournalApprove context = methodContext as BCJournalMethodContextJournalApprove;
            BEJournalApprove beJournalApprove = methodContext.Target as BEJournalApprove;

            // XComp and AreaUserList must be loaded before Check runs. A null in either is thrown
            // as a bad argument instead of skipping the check.
            if (context == null || beJournalApprove == null || context.XComp == null || context.AreaUserList == null)
            {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }

            // 承認者が領域ユーザーに存在するかチェック
            BEAreaUser areaUser = context.AreaUserList.Find(
                delegate(BEAreaUser user)
                { return user.Id == beJournalApprove.ApprovalAreaUserId; }
            );

            // 領域ユーザーに承認者ユーザーが見つからなければ、精査しない。
            if (areaUser == null)
            {
                return;
            }

            // プログラム権限が [権限なし] の場合何もしない。
            if (areaUser.ProgramLevel == 0)
            {
                return;
            }
            
            #region 成功

            // isError and errorApprovalRank are always set together in each case. The rank is kept
            // only to name the failing level in the message.
            bool isError = false;
            ApprovalRank errorApprovalRank = ApprovalRank.None;

            switch (beJournalApprove.ApprovalRank)
            {       
                case ApprovalRank.Kaikei:
                    // Only a strictly higher required level fails. When ApprovalRank1Level equals
                    // the approver's ApprovalRight, the check passes.
                    if (context.XComp.Comp.ApprovalRank1Level > areaUser.ApprovalRight)
                    {
                        isError = true;
                        errorApprovalRank = ApprovalRank.Kaikei;
                    }
                    break;

                case ApprovalRank.Buchou:
                    // Same comparison as Kaikei, using the company's second level.
                    if (context.XComp.Comp.ApprovalRank2Level > areaUser.ApprovalRight)
                    {
                        isError = true;
                        errorApprovalRank = ApprovalRank.Buchou;
                    }
                    break;

                case ApprovalRank.Manager:
                    // Same comparison, using the third level.
                    if (context.XComp.Comp.ApprovalRank3Level > areaUser.ApprovalRight)
                    {
                        isError = true;
                        errorApprovalRank = ApprovalRank.Manager;
                    }
                    break;

                case ApprovalRank.Section:
                    // Same comparison, using the fourth level.
                    if (context.XComp.Comp.ApprovalRank4Level > areaUser.ApprovalRight)
                    {
                        isError = true;
                        errorApprovalRank = ApprovalRank.Section;
                    }                
                    break;

                // Any rank outside Section to Kaikei, None included, throws instead of
                // recording a constraint error.
                default:
                    throw new TormetoBCException("承認階層が指定されていません。");
            }
            #endregion

            // The verb in the message follows IsApproved: approval when true, approval release
            // when false.
            if (isError)
            {
                // チェックOK。制約エラー。
                methodContext.SetConstraintError(
                    ErrorCode,
                    string.Format(ErrorMessage, ApprovalRankEx.ToStringEx(errorApprovalRank), context.IsApproved ? "承認" : "承認解除")
                    );
            }
        }

        #endregion
    }

    /// <summary>
    /// 仕訳の承認階層と承認者承認権を比較して制約チェック
    /// </summary>
    /// <remarks>仕訳の新規登録時に利用するため insert region 内に定義</remarks>
    internal sealed class ConstraintApprovalRankCompareForCreate : IBusinessConstraint
    {
        #region 定数

        /// <summary>
        /// エラーコード
        /// </summary>
        private const string ErrorCode = "504";

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private const string ErrorMessage = "{0}で設定されている承認権レベルより低いため、承認できません。";

        #endregion
        #region フィールド

        /// <summary>
        /// 承認者の領域ユーザーID
        /// </summary>
        private int m_ApprovalAreaUserId;

        /// <summary>
        /// 承認階層
        /// </summary>
        private ApprovalRank m_ApprovalRank;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 入力者の領域の承認権をもとに、承認可能かチェック
        /// </summary>
        /// <param name="approvalAreaUserId">承認者の領域ユーザー</param>
        /// <param name="approvalRank">承認階層</param>
        public ConstraintApprovalRankCompareForCreate(int approvalAreaUserId, ApprovalRank approvalRank)
        {
            // The approver id and rank are fixed here, so one instance checks the same approver
            // and rank on every Check call.
            m_ApprovalAreaUserId = approvalAreaUserId;
            m_ApprovalRank = approvalRank;            
        }

        #endregion

        #region IBusinessConstraint メンバ

        /// <summary>
        /// 承認者の承認権と承認階層を比較し、承認権が高いかチェック
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            // Unlike ConstraintApprovalRankCompare, a wrong context type or a missing XComp or
            // AreaUserList throws an invalid-operation exception naming the missing piece.
            BCJournalMethodContextInputSlipBase context = methodContext as BCJournalMethodContextInputSlipBase;
            if (context == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("context");
            }

            if (context.XComp == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("XComp");
            }         
            
            if(context.AreaUserList == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("AreaUserList");
            }

            // If several users share the id, List.Find returns the first one.
            BEAreaUser areaUser = context.AreaUserList.Find( user => user.Id == m_ApprovalAreaUserId );

            // 領域ユーザーに承認者ユーザーが見つからなければ、精査しない。
            if (areaUser == null)
            {
                return;
            }

            // プログラム権限が [権限なし] の場合何もしない。
            if (areaUser.ProgramLevel == 0)
            {
                return;
            }
            
            #region 成功

            // None serves as the no-error sentinel. The default branch throws, so None
            // is never set as a failing rank.
            ApprovalRank errorApprovalRank = ApprovalRank.None;

            // The rank-to-level mapping and the strict greater-than test match
            // ConstraintApprovalRankCompare above.
            switch (m_ApprovalRank)
            {       
                case ApprovalRank.Kaikei:
                    if (context.XComp.Comp.ApprovalRank1Level > areaUser.ApprovalRight)
                    {                        
                        errorApprovalRank = ApprovalRank.Kaikei;
                    }
                    break;

                case ApprovalRank.Buchou:
                    if (context.XComp.Comp.ApprovalRank2Level > areaUser.ApprovalRight)
                    {                        
                        errorApprovalRank = ApprovalRank.Buchou;
                    }
                    break;

                case ApprovalRank.Manager:
                    if (context.XComp.Comp.ApprovalRank3Level > areaUser.ApprovalRight)
                    {                        
                        errorApprovalRank = ApprovalRank.Manager;
                    }
                    break;

                case ApprovalRank.Section:
                    if (context.XComp.Comp.ApprovalRank4Level > areaUser.ApprovalRight)
                    {                        
                        errorApprovalRank = ApprovalRank.Section;
                    }                
                    break;

                default:
                    throw new TormetoBCException("承認階層が指定されていません。");
            }
            #endregion

            // The message is fixed to approval. Only the rank name is formatted into it.
            if (errorApprovalRank != ApprovalRank.None)
            {
                // チェックOK。制約エラー。
                methodContext.SetConstraintError(
                    ErrorCode,
                    string.Format(ErrorMessage, ApprovalRankEx.ToStringEx(errorApprovalRank))
                    );
            }
        }

        #endregion
    }
}
