/*
 * Checks that the user of the current data area is its top-level user. Check casts the context and
 * calls CheckCore, which loads the area user. When CheckCore returns false, Check passes on the
 * code and message that CheckCore stored in the two instance fields. An area user that cannot be
 * retrieved passes. Otherwise only ProgramLevel 0 passes. The error fields are set only on failure
 * and nothing resets them, so an instance that is reused after a failure keeps its last values.
 */
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
	#region コンストレイント クラス: ConstraintTopLevelUserCurrentDataArea

	/// <summary>
	/// 領域責任者かをチェックするコンストレイント クラスです。
	/// </summary>
	internal sealed class ConstraintTopLevelUserCurrentDataArea : IBusinessConstraint
	{
		#region   フィールド

		// エラーの場合、エラーコード、エラーメッセージに値を格納します。
		private string m_ErrorCode = string.Empty;
		private string m_ErrorMessage = string.Empty;
		private const string ErrorMessage = "領域責任者でないため、実行できません。";

		#endregion   フィールド

		#region    IBusinessConstraint

		/// <summary>
		/// 領域責任者かチェックします。
		/// </summary>
		/// <param name="methodContext">メソッドコンテキスト。</param>
		public void Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
		{
			// メソッドコンテキストをキャスト
			ICurrentAreaUserMethodContext context = methodContext as ICurrentAreaUserMethodContext;
			// チェック処理を実行し、結果がFalseならエラー処理を呼び出します。
			if (!CheckCore(context))
			{
				methodContext.SetConstraintError(m_ErrorCode, m_ErrorMessage);
			}
		}

		#endregion  IBusinessConstraint

		#region    privateメソッド

		/// <summary>
		/// 領域責任者かチェックします。
		/// </summary>
		/// <param name="context">チェックコンテキスト。</param>
		/// <returns>領域責任者ならば True そうでなければ False。</returns>
		private bool CheckCore(ICurrentAreaUserMethodContext context)
		{
			// 領域ユーザー情報を取得し、取得できない場合はTrueを返す。
			if (!context.RetrieveAreaUser())
			{
				// 領域ユーザー情報が取得できないので、TRUE
				return true;
			}
			// 領域ユーザーの起動階層区分が「領域責任者」の場合はTrueを返す。
			if (context.AreaUser.ProgramLevel == 0)
			{
				// 領域責任者なので、true
				return true;
			}
			// 領域責任者でないので、エラーメッセージをセットしてFalseを返す
			m_ErrorMessage = ErrorMessage;
			// The previous-year area check reports the same code "020".
			m_ErrorCode = "020";
			return false;
		}

		#endregion   privateメソッド
	}
	#endregion コンストレイント クラス: ConstraintTopLevelUserCurrentDataArea
}
