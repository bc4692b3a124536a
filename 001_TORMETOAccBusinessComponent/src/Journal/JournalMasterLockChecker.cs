/*
 * Loads master lock records into a JournalMasterContainer once, then answers lock-type queries for
 * account (kmk) and department (bu) ids from that list. RetrieveMasterLock must run first, because
 * both Get methods throw while the container's XComp or MasterLockList is null. The list comes
 * from a per-context cache when one exists, narrowed to what the company's BuManageMode needs;
 * otherwise it is fetched through the internal area-user component. A zero id, unknown account or
 * missing lock record yields MasterLockType.None.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    internal static class JournalMasterLockChecker
    {
        /// <summary>
        /// NotManage needs only account locks, while All and PL need both account and department
        /// locks; any other mode throws.
        /// </summary>
        private static MasterLockItemType TargetLockType(BuManageMode buManageMode)
        {
            switch (buManageMode)
            {
                case BuManageMode.NotManage:
                    return MasterLockItemType.OnlyKmk;
                case BuManageMode.All:
                case BuManageMode.PL:
                    return MasterLockItemType.All;
                default:
                    throw AccExceptionFactory.CreateInvalidEnumException(nameof(BuManageMode));
            }
        }

        public static BusinessResult RetrieveMasterLock(JournalMasterContainer journalMasterContainer)
        {
            // A list that is already loaded makes the call a no-op, so repeated calls neither
            // re-read the cache nor fetch again.
            if (journalMasterContainer.MasterLockList != null)
            {
                return new BusinessResult();
            }

            if (journalMasterContainer.XComp == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("MasterContainer");
            }

            BPContext context = CallContextAccessor.GetBPContext();

            var cachedLockList = CacheToolFactory.CreateMasterLocksCacheTool().Get(context);

            var targetLockType = TargetLockType(journalMasterContainer.XComp.Comp.BuManageMode);
            // On a cache hit the cached list is narrowed to the target type; for All the cached
            // list object itself is assigned, so the container and the cache share one list.
            if (cachedLockList != null)
            {
                switch (targetLockType)
                {
                    case MasterLockItemType.OnlyKmk:
                        journalMasterContainer.MasterLockList = cachedLockList.FindAll(target => target.LockKmkId != 0);
                        break;
                    case MasterLockItemType.OnlyBu:
                        journalMasterContainer.MasterLockList = cachedLockList.FindAll(target => target.LockBuId != 0);
                        break;
                    case MasterLockItemType.All:
                        journalMasterContainer.MasterLockList = cachedLockList;
                        break;
                }

                return new BusinessResult();
            }

            BusinessEntityResult<List<BEMasterLock>> result = null;
            // 取得処理
            result = BCFactory.Instance.CreateBCAreaUserInternal().GetMasterLock_Internal(targetLockType);

            // An error result is returned as is and MasterLockList stays null, so the Get methods
            // keep throwing until a later call succeeds.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            journalMasterContainer.MasterLockList = result.Target;

            return result;
        }

        private static bool RequiresCheckBuLock(BuManageMode buManageMode, BEKmk beKmk)
        {
            // Internal department management checks every account; with PL only accounts in the
            // Naiyou group are checked.
            return buManageMode == BuManageMode.All || (buManageMode == BuManageMode.PL && beKmk.IsGroupType(KmkAttributeGroupType.Naiyou));
        }

        public static MasterLockType GetKmkLockType(int kmkId, JournalMasterContainer journalMasterContainer)
        {
            if (journalMasterContainer.XComp == null || journalMasterContainer.MasterLockList == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("MasterContainer");
            }

            if (kmkId == 0)
            {
                return MasterLockType.None;
            }

            // Zero is rejected above because records carrying only a department lock have
            // LockKmkId 0, and Find would return the first of them.
            BEMasterLock beMasterLock = journalMasterContainer.MasterLockList.Find(target => target.LockKmkId == kmkId);
            if (beMasterLock == null)
            {
                return MasterLockType.None;
            }

            return beMasterLock.LockType;
        }

        public static MasterLockType GetBuLockType(int kmkId, int buId, JournalMasterContainer journalMasterContainer)
        {
            if (journalMasterContainer.XComp == null || journalMasterContainer.MasterLockList == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("MasterContainer");
            }

            if (kmkId == 0 || buId == 0)
            {
                return MasterLockType.None;
            }

            BEKmk beKmk;
            // An account missing from KmkDict can't be classified, so it is treated as unlocked.
            if (!journalMasterContainer.KmkDict.TryGetValue(kmkId, out beKmk))
            {
                return MasterLockType.None;
            }

            if (!RequiresCheckBuLock(journalMasterContainer.XComp.Comp.BuManageMode, beKmk))
            {
                return MasterLockType.None;
            }

            // The match uses buId alone and takes the first record found. For example, under PL
            // with an account outside the Naiyou group, the check above has already returned None
            // even when the department is locked.
            BEMasterLock beMasterLock = journalMasterContainer.MasterLockList.Find(target => target.LockBuId == buId);
            if (beMasterLock == null)
            {
                return MasterLockType.None;
            }

            return beMasterLock.LockType;
        }
    }
}
