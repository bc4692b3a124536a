/*
 * Applies the same rule as the single-account version to a condition holding a list of accounts;
 * one P/L account in the list is enough to require the department scan. An empty account list
 * returns before the company is even loaded. The departments come from the context's
 * RetrieveBuList instead of a direct find, and a failed load lets the check pass.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// P/L科目が部門管理であり、参照権限のない部門が存在する場合は、条件指示で指定なしを使用できない
    /// </summary>
    internal sealed class ConstraintRefMasterLockBuPLSpecifiedKmkList : IBusinessConstraint
    {
        private const string ErrorMessage = "部門管理が [損益計算書科目] であり、参照権限のない [部門] が存在するため、条件指示で [指定なし] とP/L科目を組み合わせて使用できません。";

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            var context = methodContext as BCReportMethodContext;
            var accCondition = context.Condition as BEAccCondition;

            if (accCondition.KmkList.Count == 0)
            {
                return;
            }

            context.RetrieveComp();

            if (context.Comp.BuManageMode != BuManageMode.PL)
            {
                return;
            }

            if (!context.RetrieveKmkList_InCollection())
            {
                return;
            }

            // Passes unless at least one loaded account is a P/L account.
            if (!context.KmkList.Exists(kmk => kmk.IsGroupType(KmkAttributeGroupType.IsPLKmk)))
            {
                return;
            }

            if (accCondition.BuCondition.BuId != 0)
            {
                return;
            }

            if (!context.RetrieveBuList())
            {
                return;
            }

            // Stops at the first department with a reference lock and raises the error only once.
            context.BuList.Exists(bu =>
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
