/*
 * Rejects a journal whose header Number is 0, meaning no slip number has been assigned, with a
 * warning-level exception. A target that is not a BEJournal passes.
 */
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
	#region コンストレイント クラス: ExceptionConstraintNotSetNumber

	/// <summary>
	/// 伝票番号未採番であれば例外をスローするコンストレイント クラスです。
	/// </summary>
	internal sealed class ExceptionConstraintNotSetNumber : IBusinessConstraint
	{
		#region   フィールド

		private const string ErrorMessage = "伝票番号が指定されていないため、登録できません。";

		#endregion   フィールド

		#region   IBusinessConstraint

		/// <summary>
		/// 伝票番号の採番可否をチェックします。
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
			// Any non-zero number passes, including a negative one.
			if (journal.JournalHeader.Number == 0)
			{
				// エラー
				throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
			}
		}

		#endregion IBusinessConstraint
	}

	#endregion コンストレイント クラス: ExceptionConstraintNotSetNumber
}
