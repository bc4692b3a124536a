/*
 * Sets error "017" with the configured area name when the method context cannot supply a
 * previous-year data area. The context is used through IPreviousDataAreaMethodContext, and the
 * company is retrieved before the previous area is requested.
 */
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// ビジネス制約：過年度領域が存在するかをチェックする
    /// </summary>
    internal class ConstraintExistPastDataArea : IBusinessConstraint
    {
        private readonly string m_AreaName;

        // エラーメッセージ
        private readonly string ErrorMessage = string.Format(
            "過年度領域 '{{0}}' は存在しません。{0}他のユーザーに削除された可能性があります。",
            System.Environment.NewLine);

        public ConstraintExistPastDataArea(string areaName)
        {
            m_AreaName = areaName;
        }

        /// <summary>
        /// チェック実装メソッド
        /// </summary>
        /// <param name="methodContext">
        /// チェック対象のビジネスコンポーネント
        /// のメソッドから引き渡される引数
        /// </param>
        /// <remarks>詳細は親クラスを参照してください</remarks>
        public void Check(BCMethodContext methodContext)
        {
            // 過年度領域を取得
            IPreviousDataAreaMethodContext context = methodContext as IPreviousDataAreaMethodContext;

            // Its result is not used; only the previous-area lookup decides the outcome.
            context.RetrieveComp();

            // 前年度領域がない場合、エラー
            if (!context.RetrievePreviousDataArea() || context.PreviousDataArea == null)
            {
                // Both a failed lookup and a successful one that leaves PreviousDataArea null
                // produce the error.
                methodContext.SetConstraintError("017", string.Format(ErrorMessage, m_AreaName));
            }
        }
    }
}
