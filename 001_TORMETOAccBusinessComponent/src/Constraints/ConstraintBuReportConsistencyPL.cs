/*
 * Rejects a report request that asks for a balance sheet together with a department when the
 * company's department management mode is BuManageMode.PL, setting constraint error "013". The
 * output sheet types are fixed when the constraint is constructed, while the department comes from
 * the report condition when the check runs.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// ビジネス制約：部門管理が[損益計算書科目]のとき、条件指示コレクションが
    /// 必要な出力種別を一緒に指示していないかのチェック
    /// </summary>
    internal sealed class ConstraintBuReportConsistencyPL : IBusinessConstraint
    {
        public enum EntityType
        {
            Condition,
            OutputCondition
        }

        /// <summary>
        /// エラーメッセージのフォーマット文字列
        /// </summary>
        private const string ErrorMessage = "部門管理が [損益計算書科目] のため、{0}で [{1}] と貸借対照表を組み合わせて指定できません。";
        /// <summary>
        /// Output sheet flags given at construction; Check examines only their BalanceSheet bit.
        /// </summary>
        private OutputSheetTypeFlags m_sheetTypeFlags;
        /// <summary>
        /// エンティティ名
        /// </summary>
        private string m_EntityName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="outputSheetTypeFlags">出力種別</param>
        /// <param name="entityType">BEの種別</param>
        public ConstraintBuReportConsistencyPL(OutputSheetTypeFlags outputSheetTypeFlags, EntityType entityType)
        {
            m_sheetTypeFlags = outputSheetTypeFlags;
            // An entity type outside the two members leaves m_EntityName null, which string.Format
            // shows as empty text.
            switch (entityType)
            {
                case EntityType.Condition:
                    m_EntityName = "条件指示";
                    break;
                case EntityType.OutputCondition:
                    m_EntityName = "印刷指示";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// チェック実装メソッド
        /// </summary>
        /// <param name="methodContext">
        /// チェック対象のビジネスコンポーネント
        /// のメソッドから引き渡される引数
        /// </param>
        /// <remarks>詳細は親クラスを参照してください</remarks>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCReportMethodContext context = methodContext as BCReportMethodContext;
            BEAccCondition condition = context.Condition as BEAccCondition;
            // The company is loaded here because its BuManageMode is read on the next line.
            context.RetrieveComp();
            if (context.Comp.BuManageMode != BuManageMode.PL)
            {
                return;
            }
            // A zero or negative BuId means no department is named, so the rejected combination
            // cannot occur.
            if (condition.BuCondition.BuId <= 0)
            {
                return;
            }

            // 必要な出力種別
            if ((m_sheetTypeFlags & OutputSheetTypeFlags.BalanceSheet)
                != OutputSheetTypeFlags.BalanceSheet)
            {
                // Reached when the flags lack the BalanceSheet bit. Flags that include it
                // alongside other sheet kinds still fall through to the error.
                return;
            }
            // 部門or部門グループ
            string targetBuType = (condition.BuCondition.IsGroup ? "部門グループ" : "部門");

            // エラーコードを設定（ErrorIdより、RealGroup'該当レポートなし'）
            methodContext.SetConstraintError("013", string.Format(ErrorMessage, m_EntityName, targetBuType));
        }

    }
}
