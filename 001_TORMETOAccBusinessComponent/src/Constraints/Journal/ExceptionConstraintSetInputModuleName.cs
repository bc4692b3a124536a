/*
 * Rejects an input slip whose header input mode is not Manual but which carries a non-empty
 * InputModuleName. The message names the input mode through the context's GetInputModeName. A
 * Manual slip may carry any module name. A missing context or slip is reported as an argument
 * error.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
	/// <summary>
	/// 登録時に入力ﾌﾟﾛｸﾞﾗﾑ(伝票ﾍｯﾀﾞ)に手入力以外が設定されている場合、入力ﾓｼﾞｭｰﾙ名が設定されているかどうかをチェックを行います。
	/// </summary>
	internal sealed class ExceptionConstraintSetInputModuleName : IBusinessConstraint
	{
		#region   IBusinessConstraint

		/// <summary>
		/// 入力モードが手入力でない場合に、入力モジュール名が空であるかチェックを行います。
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
			if (inputSlip.InputSlipHeader.InputMode != JournalInputMode.Manual)
			{
				// Null and empty both count as unset, so they pass.
				if (!string.IsNullOrEmpty(inputSlip.InputSlipHeader.InputModuleName))
				{
					string inputMode = methodCont.GetInputModeName(inputSlip.InputSlipHeader.InputMode);
					throw new TormetoBCException(string.Format("伝票ヘッダーの仕訳受入区分に [{0}] が設定されています。"
															+ Environment.NewLine + "入力モジュール名は指定できません。", inputMode));
				}
			}
        }

		#endregion  IBusinessConstraint
	}
}
