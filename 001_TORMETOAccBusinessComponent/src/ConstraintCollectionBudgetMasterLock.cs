/*
 * Rejects a budget collection with error 011 when a target row's department or account has a
 * master lock whose type is not None. The context's master locks are split into a department map
 * and an account map, each keyed by the locked Id. Targets are then scanned until the first locked
 * row. A context of another type or a failed RetrieveMasterLocks ends the check without error.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Services;
using TORMETO.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    // 物理削除のマスタロック確認用(日、月、年通算)
    internal sealed class ConstraintCollectionBudgetMasterLock : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            BCBudgetCollectionMethodContext bcContext = methodContext as BCBudgetCollectionMethodContext;
            if (bcContext == null)
            {
                return;
            }

            if (!bcContext.RetrieveMasterLocks())
            {
                return;
            }

            List<BEMasterLock> buLockList = bcContext.MasterLocks.FindAll(delegate (BEMasterLock target)
            {
                return target.LockBuId != 0;
            });
            // ToDictionary throws on a repeated key, so each nonzero LockBuId may appear in only
            // one lock row; the same rule holds for LockKmkId below.
            Dictionary<int, BEMasterLock> buLockDic = buLockList.ToDictionary(delegate (BEMasterLock target)
            {
                return target.LockBuId;
            });

            List<BEMasterLock> kmkLockList = bcContext.MasterLocks.FindAll(delegate (BEMasterLock target)
            {
                return target.LockKmkId != 0;
            });
            Dictionary<int, BEMasterLock> kmkLockDic = kmkLockList.ToDictionary(delegate (BEMasterLock target)
            {
                return target.LockKmkId;
            });

            bcContext.Targets.Exists(delegate (BEBudget target)
            {
                // The department test runs before the account test, so a row locked on both
                // reports the department message. Returning true stops Exists after the first
                // error.
                if (target.BuId != 0 && buLockDic.ContainsKey(target.BuId))
                {
                    if (buLockDic[target.BuId].LockType != MasterLockType.None)
                    {
                        methodContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2("予算データ", "部門", "登録"));
                        return true;
                    }
                }
                if (kmkLockDic.ContainsKey(target.KmkId))
                {
                    if (kmkLockDic[target.KmkId].LockType != MasterLockType.None)
                    {
                        methodContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2("予算データ", "勘定科目", "登録"));
                        return true;
                    }
                }
                return false;
            });
        }
    }
}
