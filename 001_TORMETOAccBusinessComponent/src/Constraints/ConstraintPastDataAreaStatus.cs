/*
 * Sets error "021" when the previous-year data area exists but its status is not
 * DataAreaStatus.Normal. A missing area is passed over without error. The message names the area
 * by the constructor argument, or by the company's PreviousAreaName when that argument is null or
 * empty.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// ビジネス制約：過年度領域のステータスをチェックする
    /// </summary>
    internal class ConstraintPastDataAreaStatus : IBusinessConstraint
    {
        public ConstraintPastDataAreaStatus(string areaName)
        {
            m_AreaName = areaName;
        }

        /// <summary>
        /// Passes an empty name, so Check falls back to the company's PreviousAreaName.
        /// </summary>
        public ConstraintPastDataAreaStatus()
            : this(string.Empty)
        {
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
            // 前年度領域を取得
            IPreviousDataAreaMethodContext context = methodContext as IPreviousDataAreaMethodContext;

            // 前年度領域がない場合、エラー
            if (!context.RetrievePreviousDataArea() || context.PreviousDataArea == null)
            {
                // A missing area is not treated as an error by this constraint; only the status of
                // an existing area is judged.
                return;
            }
            if (context.PreviousDataArea.Status != BaseFramework.DataAreaStatus.Normal)
            {
                string areaName = m_AreaName; // メッセージ文言
                // With the parameterless constructor m_AreaName is empty, so the message shows
                // context.Comp.PreviousAreaName.
                if (string.IsNullOrEmpty(areaName))
                {
                    // パラメータ省略時は前年度領域名を表示
                    areaName = context.Comp.PreviousAreaName;
                }
                methodContext.SetConstraintError("021", ErrorMessageConstraint.GetDataAreaInfoStatus("前年度領域", areaName));
            }
        }

        /// <summary>
        /// Starts empty and is then set by the constructor.
        /// </summary>
        private readonly string m_AreaName = string.Empty;
    }
}
