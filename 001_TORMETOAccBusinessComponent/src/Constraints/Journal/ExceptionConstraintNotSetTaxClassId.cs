/*
 * Throws a warning-level exception for the first journal detail line that names an account but has
 * no tax class, reporting the slip date, slip number and line number. The own side (KmkId,
 * TaxClassId) is checked first, then the matching side (MatchKmkId, MatchTaxClassId). On the
 * matching side, a missing tax class is allowed when IsSetAutoShokuchi is set. The date format
 * follows the company's KoyomiMode.
 */
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
	#region コンストレイント クラス: ExceptionConstraintNotSetTaxClassId

	/// <summary>
	/// 税区分の設定が必要かを確認して、税区分の設定が必要な時に、税区分が未設定だった場合に例外をスローするコンストレイント クラスです。
	/// </summary>
	internal sealed class ExceptionConstraintNotSetTaxClassId : IBusinessConstraint
	{
		#region   フィールド

		private const string ErrorMessage = "伝票 '{0} {1}' の{2}行目に [税区分] を指定してください。";

		#endregion   フィールド

		#region   IBusinessConstraint

		/// <summary>
		/// 仕訳明細に税区分が設定されているかをチェックします。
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
			// 科目指定済みで税区分未定
			BEJournalData errorData = journal.JournalDataList.Find(delegate(BEJournalData data)
			{
				if (data.KmkId != 0 && data.TaxClassId == 0)
				{
					return true;
				}
				// This is reached only when the own side passed. Example: MatchKmkId 10 with
				// MatchTaxClassId 0 fails unless IsSetAutoShokuchi is true.
				if (data.MatchKmkId != 0 && data.MatchTaxClassId == 0)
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

	#endregion コンストレイント クラス: ExceptionConstraintNotSetTaxClassId
}
