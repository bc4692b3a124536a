/*
 * Checks that the user is the top-level user of the previous year's data area. The context loads
 * the company, then the previous data area, then the previous area user, in that order. If any of
 * these cannot be retrieved, the check ends without an error. When the user's ProgramLevel is not
 * 0, the check raises error "020" and formats the company record's PreviousAreaName into the
 * message.
 */
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
	#region コンストレイント クラス: ConstraintTopLevelUserPreviousDataArea

	/// <summary>
	/// 過年度領域の領域責任者かをチェックするコンストレイント クラスです。
	/// </summary>
	internal sealed class ConstraintTopLevelUserPreviousDataArea : IBusinessConstraint
	{
		#region   フィールド

		/// <summary>
		/// {0} receives Comp.PreviousAreaName.
		/// </summary>
		private const string ErrorMessage = "前年度領域 '{0}' の領域責任者でないため、実行できません。";

		#endregion   フィールド

		#region    IBusinessConstraint

		/// <summary>
		/// 前年度領域の領域責任者かチェックします。
		/// </summary>
		/// <param name="methodContext">メソッドコンテキスト。</param>
		public void Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
		{
			// メソッドコンテキストをキャスト
			IPreviousAndCurrentDataAreaMethodContext context = methodContext as IPreviousAndCurrentDataAreaMethodContext;

			// 会社情報があるか
			if (!context.RetrieveComp())
			{
				// エラーでない時は次のチェックへ
				return;
			}
			// 前年度領域情報があるか
			if (!context.RetrievePreviousDataArea())
			{
				// エラーでない時は次のチェックへ
				return;
			}
			// 前年度領域ユーザー情報があるか
			if (!context.RetrievePreviousAreaUser())
			{
				// エラーでない時は次のチェックへ
				return;
			}
			// 領域ユーザーの起動階層区分が「領域責任者」の場合
			if (context.PreviousAreaUser.ProgramLevel == 0)
			{
				// エラーでない時は次のチェックへ
				return;
			}
			// 上記のいずれにも当てはまらない場合、ユーザーは領域責任者で無いのでエラー
			methodContext.SetConstraintError("020", string.Format(ErrorMessage, context.Comp.PreviousAreaName));
		}

		#endregion  IBusinessConstraint
	}
	#endregion コンストレイント クラス: ConstraintTopLevelUserPreviousDataArea
}
