/*
 * Raises error "013" with the 管理しない message whenever the company's department management mode is
 * NotManage, whatever the condition holds; the company has to be loaded first.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// 部門管理が「管理しない」かどうかの制約情報再利用クラス
    /// </summary>
    internal sealed class ConstraintBuPatternConsistency : IBusinessConstraint
    {
        public ConstraintBuPatternConsistency()
        {
        }
        public void Check(BCMethodContext methodContext)
        {
            BCReportMethodContext context = methodContext as BCReportMethodContext;
            var condition = context.Condition;

            // 会社情報は設定されていない場合がある
            context.RetrieveComp();
            
            // Only NotManage triggers the error; PL and All pass.
            if (context.Comp.BuManageMode == BuManageMode.NotManage)
            {
                methodContext.SetConstraintError(
                    "013",
                    ErrorMessageConstraint.GetBuManageModeMessage1("管理しない")
                    );
            }
        }
    }
}
