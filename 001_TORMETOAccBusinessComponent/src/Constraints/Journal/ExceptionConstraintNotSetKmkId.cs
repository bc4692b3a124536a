/*
 * Throws a warning-level exception for the first journal detail line whose account is missing or
 * inconsistent, reporting the slip date, slip number and line number. A line fails in four cases.
 * The first is when either side has a sub-account or department but no account. The second is when
 * Money or TaxMoney is non-zero while KmkId is 0. The third is when MatchTaxMoney is non-zero
 * while MatchKmkId is 0. The fourth is when exactly one of KmkId and MatchKmkId is set.
 */
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
	#region コンストレイント クラス: ExceptionConstraintNotSetKmkId

	/// <summary>
	/// 勘定科目IDが未設定か例外をスローするコンストレイント クラスです。
	/// 未設定ならエラーです。
	/// </summary>
	internal sealed class ExceptionConstraintNotSetKmkId : IBusinessConstraint
	{
		#region   フィールド

		private const string ErrorMessage = "伝票 '{0} {1}' の{2}行目に [勘定科目] を指定してください。";

		#endregion   フィールド

		#region   IBusinessConstraint

		/// <summary>
		/// 仕訳明細に勘定科目が設定されているかをチェックします。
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
				// 科目未定   補助 部門
				if ((data.KmkId == 0 && (data.HojoId != 0 || data.BuId != 0))
					||									// または
					(data.MatchKmkId == 0 && (data.MatchHojoId != 0 || data.MatchBuId != 0)))		
				{
					return true;
				}
				// Example: Money 500 with KmkId 0 fails here even when no sub-account or
				// department is set.
				if (data.Money != 0 || data.TaxMoney != 0)
				{
					// 科目未定なら
					if (data.KmkId == 0)
					{
						return true;
					}
				}
				if (data.MatchTaxMoney != 0)
				{
					if (data.MatchKmkId == 0)
					{
						return true;
					}
				}
				// 同科目不可のエラーは他のチェックでするので、ここでは科目のみ（整合性のみで見る）
				if ((data.KmkId == 0 && data.MatchKmkId != 0)	// 科目＝0以外は科目＝0を許可していない
					||
					(data.KmkId != 0 && data.MatchKmkId == 0))	
				{
					return true;
				}
				return false;
			});
			if (errorData != null)
			{
				// 編集
				string date = methodCont.XComp.Comp.KoyomiMode == KoyomiMode.Seireki ?
					journal.JournalHeader.Date.ToSeirekiString("{0:yyyy}年{0,2:%M}月{0,2:%d}日") : journal.JournalHeader.Date.ToWarekiString("{0:%g}{0,2:%y}年{0,2:%M}月{0,2:%d}日");
				string[] param = new string[] { date, journal.JournalHeader.Number.ToString(), errorData.LineNumber.ToString() };
				// エラー
				throw new TormetoBCException(string.Format(ErrorMessage, param), EventLogEntryType.Warning);
			}
		}

		#endregion IBusinessConstraint
	}
	#endregion コンストレイント クラス: ExceptionConstraintNotSetKmkId
}
