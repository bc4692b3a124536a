/*
 * Refuses a request that names a department, with error 013, when the company's department
 * management mode is NotManage. The department Id comes from a BEBudgetCondition when there is
 * one, otherwise from the BuCondition of a BEAccCondition. Any other condition type, a non-budget
 * context or a failed RetrieveXComp ends the check without error.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Services;
using TORMETO.BusinessComponent;
using TORMETO.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    // 部門運用で該当しない取得引数は取得不可とするため
    internal sealed class ConstraintBudgetBuManageMode : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;
            if (bcContext == null)
            {
                return;
            }

            BEBudgetCondition budgetCondition = methodContext.Condition as BEBudgetCondition;
            int targetBuId = 0;

            // 予算カードを件数取得する場合の考慮
            if (budgetCondition != null)
            {
                // A budget condition is used when counting budget cards, so its BuId is read
                // directly.
                targetBuId = budgetCondition.BuId;
            }
            else
            {
                BEAccCondition beCondition = methodContext.Condition as BEAccCondition;
                if (beCondition == null)
                {
                    return;
                }

                BEBuCondition buCondition = beCondition.BuCondition;
                targetBuId = buCondition.BuId;
            }
            if (bcContext.RetrieveXComp() == false)
            {
                return;
            }

            if (bcContext.Comp.BuManageMode == BuManageMode.NotManage)
            {
                // A BuId of 0 passes; any other value is refused in this mode.
                if (targetBuId != 0)
                {
                    bcContext.SetConstraintError("013", ErrorMessageConstraint.GetBuManageModeMessage3(BuManageMode.NotManage.ToStringEx(), "条件指示", "部門"));
                }
            }
        }
    }
}
