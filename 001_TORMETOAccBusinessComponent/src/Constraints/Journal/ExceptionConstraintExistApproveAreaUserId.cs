/*
 * Rejects a journal at registration when any of the four approval user ID slots in its header is
 * non-zero, throwing a warning-level exception. A target that is not a BEJournal passes without
 * error.
 */
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
	#region コンストレイント クラス: ExceptionConstraintExistApproveAreaUserId

	/// <summary>
	/// 登録時に承認ユーザーIDが指定されていたら例外をスローするコンストレイント クラスです。
	/// </summary>
	internal sealed class ExceptionConstraintExistApproveAreaUserId : IBusinessConstraint
	{
		#region   フィールド

		private const string ErrorMessage = "登録時に承認ユーザーIDを指定できません。";

		#endregion   フィールド

		#region   IBusinessConstraint

		/// <summary>
		/// 仕訳ヘッダーに承認ユーザーIDが指定されていないかチェックを行います。
		/// </summary>
		/// <param name="methodContext">コンストレイント実行コンテキスト。</param>
		void IBusinessConstraint.Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
		{
			// 仕訳情報を取得
			BEJournal journal = methodContext.Target as BEJournal;

			if (journal == null)
			{
				return;
			}
			// Zero means unset. A single non-zero slot is enough to fail; for example, only
			// ApprovalAreaUserId3 = 5 throws.
			if (journal.JournalHeader.ApprovalAreaUserId1 != 0
				|| journal.JournalHeader.ApprovalAreaUserId2 != 0
				|| journal.JournalHeader.ApprovalAreaUserId3 != 0
				|| journal.JournalHeader.ApprovalAreaUserId4 != 0)
			{
				// エラー
				throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
			}
		}

		#endregion IBusinessConstraint
	}

	#endregion コンストレイント クラス: ExceptionConstraintExistApproveAreaUserId
}
