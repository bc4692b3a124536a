/*
 * Sets error "017" when the previous-year data area cannot be retrieved, naming the area by the
 * company's PreviousAreaName. With CheckType.Condition, the check first reads the condition's area
 * type and goes on only for AreaType.ThisKishuSettlement. With CheckType.None, the check always
 * runs.
 */
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// ビジネス制約：前年度領域が存在するかをチェックする
    /// </summary>
    internal class ConstraintExistPreviousDataArea : IBusinessConstraint
    {
        public enum CheckType
        {
            None,
            Condition
        }

        /// <summary>
        /// Fixed at construction and decides whether the condition's area type filters the check.
        /// </summary>
        private readonly CheckType m_CheckType;

        // エラーメッセージ
        private readonly string ErrorMessage = string.Format(
            "前年度領域 '{{0}}' は存在しません。{0}他のユーザーに削除された可能性があります。",
            System.Environment.NewLine);

        public ConstraintExistPreviousDataArea(CheckType checkType)
        {
            m_CheckType = checkType;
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
            if (m_CheckType == CheckType.Condition)
            {
                if (methodContext.Condition == null)
                {
                    // Under Condition, a missing condition skips the check entirely.
                    return;
                }
                var condition = methodContext.Condition as Acc.BusinessEntity.Interfaces.IConditionAreaType;
                // Any area type other than ThisKishuSettlement returns here, so only that type
                // goes on to the area lookup.
                if (condition.AreaType != BusinessEntity.AreaType.ThisKishuSettlement)
                {
                    // 領域をまたぐ処理なので、“当期決算”の場合には、エラーにはしない。
                    return;
                }
            }
            // 前年度領域を取得
            IPreviousDataAreaMethodContext context = methodContext as IPreviousDataAreaMethodContext;

            // Loads the company whose PreviousAreaName is placed in the message below.
            context.RetrieveComp();

            // 前年度領域がない場合、エラー
            if (!context.RetrievePreviousDataArea() || context.PreviousDataArea == null)
            {
                methodContext.SetConstraintError("017", string.Format(ErrorMessage, context.Comp.PreviousAreaName));
            }
        }
    }
}
