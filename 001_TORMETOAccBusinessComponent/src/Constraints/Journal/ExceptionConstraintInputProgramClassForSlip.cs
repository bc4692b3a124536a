/*
 * Rejects registering an input slip whose header input program class is Slip, and names that class
 * in the message. A target that is not a BEInputSlip passes without error.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
	/// <summary>
	/// 登録時に入力ﾌﾟﾛｸﾞﾗﾑ(伝票ﾍｯﾀﾞ)に伝票:0が設定されている場合例外をスローするコンストレイント クラスです。
	/// </summary>
	internal sealed class ExceptionConstraintInputProgramClassForSlip : IBusinessConstraint
	{
		#region   フィールド

		private const string ErrorMessage = "伝票ヘッダーの入力プログラム区分に [{0}] を設定できません。";

		#endregion  フィールド

		#region   IBusinessConstraint

		/// <summary>
		/// 登録時に入力ﾌﾟﾛｸﾞﾗﾑに伝票:0が設定されている場合エラーを返すチェックを行います。
		/// </summary>
		/// <param name="methodContext">コンストレイント実行コンテキスト。</param>
		void IBusinessConstraint.Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
		{
			// 入力伝票情報を取得
			BEInputSlip inputSlip = methodContext.Target as BEInputSlip;

			if (inputSlip == null)
			{
				return;
			}

			InputProgramClass inputProgramClass = inputSlip.InputSlipHeader.InputProgramClass;
			// Every other class passes. The message is built from the header value, which at this
			// point can only be Slip.
			if (inputProgramClass == InputProgramClass.Slip)
			{
				throw new TormetoBCException(string.Format(ErrorMessage, inputSlip.InputSlipHeader.InputProgramClass.ToStringEx()));
			}
		}

        #endregion  IBusinessConstraint
	}
}
