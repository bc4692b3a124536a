/*
 * Two report constraints over the department group master, both setting error "013".
 * ConstraintExistBuGroup fails when RetrieveBuGroupList reports no groups.
 * ConstraintExistEntryInAllBuGroup loads the same list and fails only when every group's expanded
 * ID list is empty.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// ビジネス制約：部門グループマスタにデータが存在するかをチェックする
    /// </summary>
    internal class ConstraintExistBuGroup : IBusinessConstraint
    {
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
            // The context must be a report context because RetrieveBuGroupList and BuGroupList are
            // read from it.
            BCReportMethodContext context = methodContext as BCReportMethodContext;
            // 部門グループを全取得し、部門グループリスト件数が０なら該当データなしと判断
            if (context.RetrieveBuGroupList())
            {
                return; // 部門グループが存在するならば、単純に戻る
            }
            methodContext.SetConstraintError("013", "部門グループが1件も存在しないため、集計できません。");
        }
    }

    /// <summary>
    /// ビジネス制約にて、対象データ範囲にある部門グループ内に部門、部門グループが
    /// まったくデータ登録されていないかをチェックする
    /// </summary>
    internal class ConstraintExistEntryInAllBuGroup : IBusinessConstraint
    {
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
            BCReportMethodContext context = methodContext as BCReportMethodContext;

            // 部門グループを全取得し、部門グループリスト件数が０なら該当データなしと判断
            if (!context.RetrieveBuGroupList())
            {
                // With no list loaded there is nothing to inspect, so this check raises no error.
                return; // 部門グループが存在しないならば、単純に戻る
            }

            // All is true only when every group expanded to zero members; counts of [0, 0, 2] make
            // it false and the check passes.
            bool emptyGroup = context.BuGroupList.All(targetBuGroup => targetBuGroup.ExpandIdList.Count == 0);

            if (!emptyGroup)
            {
                return;
            }
            methodContext.SetConstraintError("013", "すべての部門グループに部門が含まれていないため、集計できません。");
        }
    }
}
