/*
 * Rejects an input slip whose journal class is not SlipIncomeExpenses, unless its header input
 * program class is one of five exempt classes: BankTransfer, Payment, Depreciation, DateSettlement
 * or Salary. The nested ifs act as one chain of AND conditions, so reaching the throw needs every
 * test to hold. A missing context or slip is reported as an argument error.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
	/// <summary>
	/// 登録時に入力ﾌﾟﾛｸﾞﾗﾑ(伝票ﾍｯﾀﾞ)が特定の区分以外で、
	/// 仕訳区分が伝票収支以外の場合、エラー
	/// </summary>
	internal sealed class ExceptionConstraintJournalClass : IBusinessConstraint
	{
		#region   IBusinessConstraint

		/// <summary>
		/// チェックを行います。
		/// </summary>
		/// <param name="methodContext">コンストレイント実行コンテキスト。</param>
		void IBusinessConstraint.Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
		{
			// 入力伝票情報を取得
			BCJournalMethodContextInputSlipBase methodCont = methodContext as BCJournalMethodContextInputSlipBase;
			BEInputSlip inputSlip = methodContext.Target as BEInputSlip;

			if (methodCont == null || inputSlip == null)
			{
				throw AccExceptionFactory.CreateArgumentException("methodContext");
			}
			if (inputSlip.InputSlipHeader.InputProgramClass != InputProgramClass.BankTransfer)
			{
				if (inputSlip.InputSlipHeader.InputProgramClass != InputProgramClass.Payment)
				{
					if (inputSlip.InputSlipHeader.InputProgramClass != InputProgramClass.Depreciation)
					{
						if(inputSlip.InputSlipHeader.InputProgramClass != InputProgramClass.DateSettlement)
						{
							if (inputSlip.InputSlipHeader.InputProgramClass != InputProgramClass.Salary)
							{
								// Example: a header of class Slip with any journal class other
								// than SlipIncomeExpenses reaches this point and throws. A Payment
								// header with the same journal class returns earlier.
								if (inputSlip.InputSlipHeader.JournalClass != JournalClass.SlipIncomeExpenses)
								{
									// ｴﾗｰ
									throw new TormetoBCException(string.Format("伝票ヘッダーの入力プログラム区分に [{0}] が設定されています。"
																						+ Environment.NewLine + "仕訳区分に [{1}] を指定してください。",
																						inputSlip.InputSlipHeader.InputProgramClass.ToStringEx(),
																						JournalClass.SlipIncomeExpenses.ToStringEx()));
								}
							}
						}
					}
				}
			}
		}
        #endregion  IBusinessConstraint
    }
}
