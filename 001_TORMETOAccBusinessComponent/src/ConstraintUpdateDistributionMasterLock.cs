/*
 * Before budget distribution is updated, refuses the change with error 011 when any account lock
 * of a non-None type exists. If the condition names a department, it also refuses when that
 * department has such a lock. A non-budget context, a condition that is not a BEAccCondition, or a
 * failed RetrieveMasterLocks ends the check without error.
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
    // 配分更新用
    // 物理削除のマスタロック確認用(日、月、年通算)
    internal sealed class ConstraintUpdateDistributionMasterLock : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;
            BEAccCondition beCondition = methodContext.Condition as BEAccCondition;
            if (bcContext == null || beCondition == null)
            {
                return;
            }

            if (!bcContext.RetrieveMasterLocks())
            {
                return;
            }

            // Any active account lock blocks the update, whichever account it covers, and the
            // return keeps it to a single error.
            if (bcContext.MasterLocks.Exists(delegate (BEMasterLock target)
            {
                return target.LockKmkId != 0 && target.LockType != MasterLockType.None;
            }))
            {
                bcContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage1("勘定科目", "予算配分を変更"));
                return;
            }

            // With no department in the condition, only account locks matter.
            if (beCondition.BuCondition.BuId == 0)
            {
                return;
            }

            if (bcContext.MasterLocks.Exists(delegate (BEMasterLock target)
            {
                return target.LockBuId == beCondition.BuCondition.BuId && target.LockType != MasterLockType.None;
            }))
            {
                bcContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2("予算データ", "部門", "登録"));
            }
        }
    }
}
