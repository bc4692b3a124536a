/*
 * Applies the same master lock test to summary-line targets. A line whose department or account
 * has a lock of any type other than None sets error 011, and the message names summary lines.
 * Locks are indexed by LockBuId and LockKmkId in two maps, and the scan stops at the first locked
 * line. Other contexts or a failed RetrieveMasterLocks end without error.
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
    // 物理削除のマスタロック確認用(摘要行)
    internal sealed class ConstraintCollectionBudgetRemItemMasterLock : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            BCBudgetRemItemCollectionMethodContext bcContext = methodContext as BCBudgetRemItemCollectionMethodContext;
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
            // ToDictionary needs unique keys, so a second lock row with the same nonzero LockBuId
            // would throw; LockKmkId below follows the same rule.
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

            bcContext.Targets.Exists(delegate (BEBudgetRemItem target)
            {
                // A BuId of 0 never reaches the map, but the account test still runs for that
                // line. A line locked on both reports the department first.
                if (target.BuId != 0 && buLockDic.ContainsKey(target.BuId))
                {
                    if (buLockDic[target.BuId].LockType != MasterLockType.None)
                    {
                        methodContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2("摘要行", "部門", "登録"));
                        return true;
                    }
                }
                if (kmkLockDic.ContainsKey(target.KmkId))
                {
                    if (kmkLockDic[target.KmkId].LockType != MasterLockType.None)
                    {
                        methodContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2("摘要行", "勘定科目", "登録"));
                        return true;
                    }
                }
                return false;
            });
        }
    }
}
