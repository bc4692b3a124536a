/*
 * Derives, for a received journal setting, the strongest master lock type over its Kmk IDs and,
 * when Bu is managed, over its Bu IDs, writing it to KmkLockType or BuLockType. Locks are loaded
 * once per instance, from the cache first and otherwise from the area user component; a failed
 * load sets a constraint error on the owning method context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal
{
    /// <summary>
    /// 受入仕訳設定のメソッドコンテキストが使うマスタロックの取得と確認をまとめたクラスです。
    /// </summary>
    internal class MasterLockContext
    {
        #region フィールド

        private readonly BCMethodContext m_MethodContext;
        /// <summary>
        /// Its BuManageMode decides whether Bu locks are loaded and checked.
        /// </summary>
        private readonly BEComp m_Comp;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="methodContext">エラーを設定するメソッドコンテキスト</param>
        /// <param name="comp">会社</param>
        public MasterLockContext(BCMethodContext methodContext, BEComp comp)
        {
            m_MethodContext = methodContext;
            m_Comp = comp;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// マスタロックリスト
        /// </summary>
        public List<BEMasterLock> MasterLocks { get; private set; }

        #endregion

        #region メソッド

        /// <summary>
        /// マスタロックを取得します。部門を管理しないときは科目のロックだけを取得します。
        /// </summary>
        /// <returns>取得できれば true</returns>
        public bool RetrieveMasterLocks()
        {
            // Locks already loaded are reused; an empty list also counts as loaded.
            if (this.MasterLocks != null)
            {
                return true;
            }

            // With Bu not managed only Kmk locks are wanted; otherwise Kmk and Bu locks together.
            var masterLockType = m_Comp.BuManageMode == BuManageMode.NotManage ? MasterLockItemType.Kmk : MasterLockItemType.KmkBu;
            var cache = CacheToolFactory.CreateMasterLocksCacheTool().Get(CallContextAccessor.GetBPContext());
            if (cache != null)
            {
                // For the Kmk case the cached list is filtered to entries with a non-zero
                // LockKmkId; otherwise it is used whole.
                this.MasterLocks = masterLockType == MasterLockItemType.Kmk ? cache.FindAll(masterLock => masterLock.LockKmkId != 0) : cache;
                return true;
            }

            var result = BCFactory.Instance.CreateBCAreaUserInternal().GetMasterLock_Internal(masterLockType);
            if (result.Status == BusinessStatus.Error)
            {
                // Three characters from index 8 of the error code form the constraint code; the
                // inner result keeps the full failure.
                m_MethodContext.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                m_MethodContext.BusinessResult.InnerResult = result;
                return false;
            }
            this.MasterLocks = result.Target;
            return true;
        }

        /// <summary>
        /// 受入仕訳設定の科目にかかる最も強いロック種別を設定します。
        /// </summary>
        /// <param name="entity">確認対象</param>
        public void CheckMasterLock(IKmkMasterLock entity)
        {
            var pattern = entity as BEReceivedJournalPattern;
            // Non-pattern entities and a failed lock load leave KmkLockType unchanged.
            if (pattern == null || (this.MasterLocks == null && !this.RetrieveMasterLocks()))
            {
                return;
            }
            entity.KmkLockType = GetMasterLockType(pattern, element => element.KmkId, masterLock => masterLock.LockKmkId);
        }

        /// <summary>
        /// 受入仕訳設定の部門にかかる最も強いロック種別を設定します。
        /// </summary>
        /// <param name="entity">確認対象</param>
        public void CheckMasterLock(IBuMasterLock entity)
        {
            var pattern = entity as BEReceivedJournalPattern;
            // Bu locks are skipped entirely when the company does not manage Bu.
            if (pattern == null || m_Comp.BuManageMode == BuManageMode.NotManage || (this.MasterLocks == null && !this.RetrieveMasterLocks()))
            {
                return;
            }
            entity.BuLockType = GetMasterLockType(pattern, element => element.BuId, masterLock => masterLock.LockBuId);
        }

        /// <summary>
        /// 仕訳内項目のIDにかかるロックのうち最も強いロック種別を返します。
        /// </summary>
        private MasterLockType GetMasterLockType(BEReceivedJournalPattern pattern, Func<BEJournalElements, int> idSelector, Func<BEMasterLock, int> lockIdSelector)
        {
            // Distinct IDs of the main, match and fee elements, skipping null elements.
            var ids = new HashSet<int>();
            foreach (var elements in new[] { pattern.MainElements, pattern.MatchElements, pattern.FeeElements })
            {
                if (elements != null)
                {
                    ids.Add(idSelector(elements));
                }
            }
            // Zero lock IDs are ignored; starting from None, the greater lock type is kept, so no
            // matching lock yields None.
            return this.MasterLocks
                .Where(masterLock => lockIdSelector(masterLock) != 0 && ids.Contains(lockIdSelector(masterLock)))
                .Aggregate(MasterLockType.None,
                    (lockType, masterLock) => lockType.CompareTo(masterLock.LockType) == -1 ? masterLock.LockType : lockType);
        }

        #endregion
    }
}
