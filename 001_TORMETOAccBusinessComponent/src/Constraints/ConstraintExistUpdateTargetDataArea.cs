/*
 * Sets error "017" when no data area with the given name exists in Normal status. The lookup goes
 * directly to the common data area component rather than through the method context, which is used
 * only to record the error.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// ビジネス制約：更新先領域が存在するかをチェックする
    /// </summary>
    /// <remarks>
    /// 他のユーザーが先に更新先領域を削除した場合などに使う
    /// </remarks>
    internal class ConstraintExistUpdateTargetDataArea : IBusinessConstraint
    {
        private readonly string m_AreaName;

        // エラーメッセージ
        private readonly string ErrorMessage = string.Format(
            "更新先領域 '{{0}}' は存在しません。{0}他のユーザーに削除された可能性があります。",
            System.Environment.NewLine);

        public ConstraintExistUpdateTargetDataArea(string areaName)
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
            // 更新先領域がない場合、エラー
            BEDataAreaInfo targetDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(m_AreaName, DataAreaStatus.Normal, false);

            // A null result, including for an area that exists only under another status, gives
            // the error. The message fills {0} of a preformatted string with the area name.
            if (targetDataArea == null)
            {
                methodContext.SetConstraintError("017", string.Format(ErrorMessage, m_AreaName));
            }
        }
    }
}
