/*
 * Rejects a journal at registration whose header already has a non-zero DeleteAreaUserId, throwing
 * a warning-level exception. A target that is not a BEJournal passes without error.
 */
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
	#region コンストレイント クラス: ExceptionConstraintExistDeleteAreaUserId

	/// <summary>
	/// 登録時に削除ユーザーIDが指定されていたら例外をスローするコンストレイント クラスです。
	/// </summary>
	internal sealed class ExceptionConstraintExistDeleteAreaUserId : IBusinessConstraint
	{
		#region   フィールド

		private const string ErrorMessage = "登録時に削除ユーザーIDを指定できません。";

		#endregion   フィールド

		#region   IBusinessConstraint

		/// <summary>
		/// 仕訳ヘッダーに削除ユーザーIDが指定されていないかチェックを行います。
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
			// Zero is the only value treated as unset.
			if (journal.JournalHeader.DeleteAreaUserId != 0)
			{
				// エラー
				throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
			}
		}

		#endregion IBusinessConstraint
	}

	#endregion コンストレイント クラス: ExceptionConstraintExistDeleteAreaUserId
}
