/*
 * Throws a warning-level exception for the first journal detail line that names an account but has
 * no department, reporting the slip date, the slip number and that line's LineNumber. Each line is
 * checked on its own side (KmkId, BuId) and then on its matching side (MatchKmkId, MatchBuId). On
 * the matching side, a missing department is allowed when IsSetAutoShokuchi is set. Only the first
 * offending line is reported.
 */
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
	#region コンストレイント クラス: ExceptionConstraintNotSetBuId

	/// <summary>
	/// 部門の設定が必要かを確認して、部門の設定が必要な時に、部門が未設定だった場合に例外をスローするコンストレイント クラスです。
	/// </summary>
	internal sealed class ExceptionConstraintNotSetBuId : IBusinessConstraint
	{
		#region   フィールド

		private const string ErrorMessage = "伝票 '{0} {1}' の{2}行目に [部門] を指定してください。";

		#endregion   フィールド

		#region   IBusinessConstraint

		/// <summary>
		/// 仕訳明細に部門が設定されているかをチェックします。
		/// </summary>
		/// <param name="methodContext">コンストレイント実行コンテキスト。</param>
		void IBusinessConstraint.Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
		{
			// 仕訳情報を取得
			BCJournalMethodContextJournalBase methodCont = methodContext as BCJournalMethodContextJournalBase;
			BEJournal journal = methodCont.Target as BEJournal;

			if (methodCont == null || journal == null || methodCont.XComp == null)
			{
				return;
			}
			BEJournalData errorData = journal.JournalDataList.Find(delegate(BEJournalData data)
			{
				// 科目指定済みで部門未定
				if (data.KmkId != 0 && data.BuId == 0)
				{
					return true;
				}
				// This is reached only when the own side passed. Example: MatchKmkId 10 with
				// MatchBuId 0 fails unless IsSetAutoShokuchi is true.
				if (data.MatchKmkId != 0 && data.MatchBuId == 0)
				{
					if (data.IsSetAutoShokuchi)
					{
						return false;
					}
					return true;
				}
				return false;
			});
			if (errorData != null)
			{
				// 編集
				string date = methodCont.XComp.Comp.KoyomiMode == KoyomiMode.Seireki ?
					journal.JournalHeader.Date.ToSeirekiString("{0:yyyy}年{0,2:%M}月{0,2:%d}日") : journal.JournalHeader.Date.ToWarekiString("{0:%g}{0,2:%y}年{0,2:%M}月{0,2:%d}日");
				// These three values fill placeholders {0}, {1} and {2} of ErrorMessage in that
				// order.
				string[] param = new string[] { date, journal.JournalHeader.Number.ToString(), errorData.LineNumber.ToString() };
				// エラー
				throw new TormetoBCException(string.Format(ErrorMessage, param), EventLogEntryType.Warning);
			}
		}

		#endregion IBusinessConstraint
	}

	#endregion コンストレイント クラス: ExceptionConstraintNotSetBuId
}
