/*
 * Throws a warning-level exception when a journal's debit and credit totals differ. Each detail
 * line adds both Money and TaxMoney to the side named by its DrCrMode, and lines with any other
 * mode are skipped. On a mismatch, the slip date is formatted in Western or Japanese era style
 * according to the company's KoyomiMode, then joined with the slip number in the message. If the
 * context, journal or company record is missing, the check ends silently.
 */
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
	#region コンストレイント クラス: ExceptionConstraintDrCrDiscrepancy

	/// <summary>
	/// 貸借金額が一致しない場合に例外をスローするコンストレイント クラスです。
	/// </summary>
	internal sealed class ExceptionConstraintDrCrDiscrepancy : IBusinessConstraint
	{
		#region   フィールド

		private const string ErrorMessage = "伝票 '{0} {1}' は貸借金額が一致していません。";

		#endregion   フィールド

		#region   IBusinessConstraint

		/// <summary>
		/// 借方合計と貸方合計が一致しているかをチェックします。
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
			// Example: a Dr line with Money 1000 and TaxMoney 100 and a Cr line with Money 1100
			// and TaxMoney 0 give 1100 on each side, so no exception is thrown.
			decimal drTotal = 0;
			decimal crTotal = 0;
			// 貸借区分ごとに集計
			journal.JournalDataList.ForEach(delegate(BEJournalData data)
			{
				switch (data.DrCrMode)
				{
					case DrCrMode.Dr:
						drTotal += data.Money;
						drTotal += data.TaxMoney;
						break;
					case DrCrMode.Cr:
						crTotal += data.Money;
						crTotal += data.TaxMoney;
						break;
					default:
						break;
				}
			});
			// 貸借合計チェック
			if (drTotal != crTotal)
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
	#endregion コンストレイント クラス: ExceptionConstraintDrCrDiscrepancy
}
