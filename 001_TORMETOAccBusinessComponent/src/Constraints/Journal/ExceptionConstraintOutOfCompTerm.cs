/*
 * Throws a warning-level exception when a journal's header date falls outside the company's
 * accounting period. StartDate and EndDate both count as inside the period. The message carries
 * the date, formatted according to KoyomiMode, and the slip number. If the context, journal or
 * company record is missing, the check returns without error.
 */
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
	#region コンストレイント クラス: ExceptionConstraintOutOfCompTerm


	/// <summary>
	/// 会計期間外か例外をスローするコンストレイント クラスです。
	/// </summary>
	internal sealed class ExceptionConstraintOutOfCompTerm : IBusinessConstraint
	{
		#region   フィールド

		private const string ErrorMessage = "伝票 '{0} {1}' は 会計期間外の日付が指定されています。";

		#endregion   フィールド

		#region   IBusinessConstraint

		/// <summary>
		/// 会計期間外の日付であるかをチェックします。
		/// </summary>
		/// <param name="methodContext">コンストレイント実行コンテキスト。</param>
		void IBusinessConstraint.Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
		{
			// 仕訳情報を取得
			BCJournalMethodContextJournalBase methodCont = methodContext as BCJournalMethodContextJournalBase;
			BEJournal journal = methodCont.Target as BEJournal;

			if (methodCont == null || journal == null || methodCont.XComp == null)
			{
				// The company record read below comes from XComp, so it must not be null.
				return;
			}

			// 会計期間外の場合はエラー
			if (methodCont.XComp.Comp.StartDate > journal.JournalHeader.Date || methodCont.XComp.Comp.EndDate < journal.JournalHeader.Date)
			{
				// 編集
				string date = methodCont.XComp.Comp.KoyomiMode == KoyomiMode.Seireki ?
					journal.JournalHeader.Date.ToSeirekiString("{0:yyyy}年{0,2:%M}月{0,2:%d}日") : journal.JournalHeader.Date.ToWarekiString("{0:%g}{0,2:%y}年{0,2:%M}月{0,2:%d}日");
				// エラー
				throw new TormetoBCException(string.Format(ErrorMessage, date, journal.JournalHeader.Number.ToString()), EventLogEntryType.Warning);
			}
		}

		#endregion IBusinessConstraint
	}

	#endregion コンストレイント クラス: ExceptionConstraintOutOfCompTerm
}
