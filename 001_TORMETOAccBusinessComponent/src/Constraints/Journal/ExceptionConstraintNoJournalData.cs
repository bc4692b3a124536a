/*
 * Rejects registering an input slip that has no detail lines, with the slip date and number in the
 * message. The date is shown in Western or Japanese era style according to the company's
 * KoyomiMode. If the context, slip or company record is missing, this check throws an argument
 * exception instead of returning.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
	#region コンストレイント クラス: ExceptionConstraintNoJournalData

	/// <summary>
	/// 仕訳明細の有無を確認して、明細が存在しない場合に例外をスローするコンストレイント クラスです。
	/// </summary>
	internal sealed class ExceptionConstraintNoJournalData : IBusinessConstraint
	{
		#region   フィールド

		private const string ErrorMessage = "仕訳 '{0} {1}' は明細が設定されていないため、登録できませんでした。";

		#endregion   フィールド

		#region   IBusinessConstraint

		/// <summary>
		/// 仕訳明細が存在するかをチェックします。
		/// </summary>
		/// <param name="methodContext">コンストレイント実行コンテキスト。</param>
		void IBusinessConstraint.Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
		{
			// 入力伝票情報を取得
			BCJournalMethodContextInputSlipBase methodCont = methodContext as BCJournalMethodContextInputSlipBase;
			BEInputSlip inputSlip = methodContext.Target as BEInputSlip;

			if (methodCont == null || inputSlip == null || methodCont.XComp == null)
			{
				throw AccExceptionFactory.CreateArgumentException("methodContext");
			}
			// Only a count of zero fails; the content of the lines is not inspected.
			if (inputSlip.InputSlipDataList.Count == 0)
			{
				// 編集
				string date = methodCont.XComp.Comp.KoyomiMode == KoyomiMode.Seireki ?
					inputSlip.InputSlipHeader.Date.ToSeirekiString("{0:yyyy}年{0,2:%M}月{0,2:%d}日") : inputSlip.InputSlipHeader.Date.ToWarekiString("{0:%g}{0,2:%y}年{0,2:%M}月{0,2:%d}日");
				// エラー
				throw new TormetoBCException(string.Format(ErrorMessage, date, inputSlip.InputSlipHeader.Number.ToString()));
			}
		}

		#endregion IBusinessConstraint
	}
	#endregion コンストレイント クラス: ExceptionConstraintNoJournalData
}
