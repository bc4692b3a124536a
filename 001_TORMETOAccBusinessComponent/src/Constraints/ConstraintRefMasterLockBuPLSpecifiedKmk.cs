/*
 * Blocks pairing a P/L account with the 指定なし department in a report condition when departments are
 * managed for P/L accounts and some department has a reference lock. Check returns early, in this
 * order, for a non-PL mode, an account that fails to load, a non-P/L account, and a set
 * department. Only then does it read every department through the cache and raise the error at the
 * first locked one.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// P/L科目が部門管理であり、参照権限のない部門が存在する場合は、条件指示で指定なしを使用できない
    /// </summary>
    internal sealed class ConstraintRefMasterLockBuPLSpecifiedKmk : IBusinessConstraint
    {
        private const string ErrorMessage = "部門管理が [損益計算書科目] であり、参照権限のない [部門] が存在するため、条件指示で [指定なし] とP/L科目を組み合わせて使用できません。";

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            var context = methodContext as BCReportMethodContext;
            var accCondition = context.Condition as BEAccCondition;

            context.RetrieveComp();

            if (context.Comp.BuManageMode != BuManageMode.PL)
            {
                return;
            }

            if (!context.RetrieveKmk())
            {
                return;
            }

            if (!context.Kmk.IsGroupType(KmkAttributeGroupType.IsPLKmk))
            {
                return;
            }

            if (accCondition.BuCondition.BuId != 0)
            {
                return;
            }

            var condition = new BEBuCondition { ByCache = true };

            var result = BCFactory.Instance.CreateBCBu().Find(condition);

            // General ledger contexts keep the loaded department list when it is not empty.
            if (context is BCGeneralLedgerMethodContext && result.Target.Count > 0)
            {
                context.BuList = result.Target;
            }

            // Exists stops at the first locked department, so the error is raised only once.
            result.Target.Exists(bu =>
            {
                if (bu.BuLockType == MasterLockType.RefLock)
                {
                    methodContext.SetConstraintError("012", ErrorMessage);
                    return true;
                }

                return false;
            });


        }
    }
}
