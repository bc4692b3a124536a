/*
 * Checks, while a journal is approved or its approval is removed, whether the user acting now at a
 * given approval rank outranks the user already recorded at that rank in the journal header. Check
 * reads the approve context, the target approval entity and the source journal, then finds the
 * header slot for the target's rank. It looks up both users in the context's AreaUserList and
 * compares their ApprovalRight. An empty slot, an unknown user, a ProgramLevel of 0 or the same
 * user entry ends the check without error; an ApprovalRight at or below the earlier approver's
 * sets error 504.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal {
    /// <summary>
    /// 伝票が承認された場合のチェックです。
    /// </summary>
    class ConstraintApprovalRightCompareForApprove : IBusinessConstraint {
        const String ErrorCode = "504";
        /// <summary>
        /// The {0} placeholder is filled with one of two verbs chosen by context.IsApproved, so one
        /// message serves both approving and removing approval.
        /// </summary>
        const String ErrorMessage = @"伝票を承認したユーザーと承認権レベルが同じまたは低いため、{0}できません。";

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public ConstraintApprovalRightCompareForApprove() {
        }

        /// <summary>
        /// ビジネス制約チェックを行います。
        /// </summary>
        /// <param name="methodContext">メソッド コンテキスト</param>
        public void Check(BCMethodContext methodContext) {
            // 不明なメソッド コンテキスト タイプの場合は エラー
            BCJournalMethodContextJournalApprove context = methodContext as BCJournalMethodContextJournalApprove;
            BEJournalApprove target = methodContext.Target as BEJournalApprove;
            BEJournal source = methodContext.Source as BEJournal;
            // Later steps dereference XComp and AreaUserList, and this constraint never retrieves
            // them itself, so they must already be loaded on the context.
            if( context == null || source == null || target == null || context.XComp == null || context.AreaUserList == null ) {
                throw AccExceptionFactory.CreateArgumentException( "methodContext" );
            }

            // Each rank maps to one header slot: Kaikei to ApprovalAreaUserId1, Buchou to 2,
            // Manager to 3 and Section to 4. A zero id means nobody has approved at that rank yet,
            // so there is nothing to compare against. Any other rank throws.
            switch( target.ApprovalRank ) {
                case ApprovalRank.Kaikei:
                    if( source.JournalHeader.ApprovalAreaUserId1 == 0 ) {
                        return;
                    }
                    break;
                case ApprovalRank.Buchou:
                    if( source.JournalHeader.ApprovalAreaUserId2 == 0 ) {
                        return;
                    }
                    break;
                case ApprovalRank.Manager:
                    if( source.JournalHeader.ApprovalAreaUserId3 == 0 ) {
                        return;
                    }
                    break;
                case ApprovalRank.Section:
                    if( source.JournalHeader.ApprovalAreaUserId4 == 0 ) {
                        return;
                    }
                    break;
                default:
                    throw new TormetoBCException( "承認階層が指定されていません。" );
            }

            // 今回承認権レベルのチェックを行う伝票を承認したユーザーの情報を取得（明細レベル）
            BEAreaUser approvalUser = context.AreaUserList.Find( user => user.Id == target.ApprovalAreaUserId );
            // An acting user id that is not in AreaUserList passes the check instead of failing
            // it.
            if( approvalUser == null ) {
                return;
            }

            // アドミンは、該当データ無しとみなす
            if( approvalUser.ProgramLevel == 0 ) {
                return;
            }

            // 伝票を承認したユーザーの情報を取得（伝票レベル）
            BEAreaUser beforeapprovalUser = null;
            // The slot mapping here repeats the first switch and must be kept in step with it.
            switch( target.ApprovalRank ) {
                case ApprovalRank.Kaikei:
                    beforeapprovalUser = context.AreaUserList.Find( user => user.Id == source.JournalHeader.ApprovalAreaUserId1 );
                    break;
                case ApprovalRank.Buchou:
                    beforeapprovalUser = context.AreaUserList.Find( user => user.Id == source.JournalHeader.ApprovalAreaUserId2 );
                    break;
                case ApprovalRank.Manager:
                    beforeapprovalUser = context.AreaUserList.Find( user => user.Id == source.JournalHeader.ApprovalAreaUserId3 );
                    break;
                case ApprovalRank.Section:
                    beforeapprovalUser = context.AreaUserList.Find( user => user.Id == source.JournalHeader.ApprovalAreaUserId4 );
                    break;
                default:
                    throw new TormetoBCException( "承認階層が指定されていません。" );
            }
            // A header id that is not found in AreaUserList also passes.
            if( beforeapprovalUser == null ) {
                return;
            }

            // 同じ人が承認していた場合は、承認可能
            if( approvalUser == beforeapprovalUser ) {
                return;
            }

            // Equal rights also block. For example, if the earlier approver has right 3, an acting
            // user with right 3 gives 3 <= 3 and fails, while a user with right 4 passes. Only a
            // strictly higher right can act over an earlier approval.
            if( approvalUser.ApprovalRight <= beforeapprovalUser.ApprovalRight ) {
                methodContext.SetConstraintError( ErrorCode, String.Format( ErrorMessage, context.IsApproved ? "承認" : "承認解除" ) );
            }    
        }
    }
}
