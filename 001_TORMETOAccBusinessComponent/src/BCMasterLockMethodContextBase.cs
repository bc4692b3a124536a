/*
 * Checks entities against master-lock entries, dispatching each one by whether it implements
 * IKmkMasterLock, IBuMasterLock or both to abstract CheckMasterLockCore overloads that subclasses
 * supply. Company settings and lock entries are loaded lazily and kept on the instance, so
 * repeated checks reuse them. When the company's BuManageMode is NotManage, Bu locks are neither
 * loaded nor checked. Lock entries come from the master-locks cache tool when it returns a list,
 * and otherwise from GetMasterLock_Internal. A failure is recorded on the BusinessResult and
 * reported as false.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// マスタロック使用の有無を確認する操作のメソッド呼出し管理を提供します。
    /// </summary>
    internal abstract class BCMasterLockMasterMethodContextBase : BCMasterMethodContext, IMasterLockMethodContext
    {
        public BCMasterLockMasterMethodContextBase() { }
        public BCMasterLockMasterMethodContextBase(BusinessResult result)
            : base(result)
        { }

        /// <summary>会社情報を取得／設定します。</summary>
        public BEComp Comp { get; set; }

        /// <summary>会社情報の初期化を行います。</summary>
        /// <returns>エラーの有無。</returns>
        public bool RetrieveComp()
        {
            // A company already loaded or assigned is reused, so GetCache is called at most once
            // per context.
            if (this.Comp != null)
            {
                return true;
            }

            var bcComp = new BCComp();
            var compResult = bcComp.GetCache();
            if (compResult.Status == BusinessStatus.Error)
            {
                var errorCode = compResult.ErrorCode;
                SetConstraintError(errorCode.Substring(8, 3), compResult.ErrorMessage);
                this.BusinessResult.InnerResult = compResult;
                return false;
            }
            this.Comp = compResult.Target;
            return true;
        }

        /// <summary>マスタロック情報を取得／設定します。</summary>
        public List<BEMasterLock> MasterLocks { get; set; }

        /// <summary>具象クラスでオーバーライドされるべきメソッドです。</summary>
        protected abstract MasterLockItemType GetMasterLockSelectType { get; }

        /// <summary>マスタロック情報の初期化を行います。</summary>
        /// <returns>エラーの有無。</returns>
        public bool RetrieveMasterLocks()
        {
            // The company is needed first because BuManageMode decides which locks to load.
            if (this.Comp == null && this.RetrieveComp() == false)
            {
                return false;
            }

            var itemType = GetMasterLockSelectType;

            // 部門管理無しの場合は、部門のマスタロックは取得しない
            if (Comp.BuManageMode == BuManageMode.NotManage)
            {
                // Without department management, Both is narrowed to Kmk. Bu yields an empty list
                // and returns true even if MasterLocks was already set, and this happens before
                // the cache is consulted.
                switch (itemType)
                {
                    case MasterLockItemType.Both:
                        itemType = MasterLockItemType.Kmk;
                        break;
                    case MasterLockItemType.Bu:
                        MasterLocks = new List<BEMasterLock>();
                        return true;
                }
            }

            // Lists loaded or assigned earlier are kept, so the item type chosen by a later call
            // does not reload them.
            if (this.MasterLocks != null)
            {
                return true;
            }

            // キャッシュツールからマスタロック情報を取得
            var context = CallContextAccessor.GetBPContext();
            var cache = CacheToolFactory.CreateMasterLocksCacheTool().Get(context);
            if (cache != null)
            {
                switch (itemType)
                {
                    case MasterLockItemType.Kmk:
                        // A nonzero LockKmkId or LockBuId marks an entry as belonging to that
                        // kind. Both keeps every cached entry.
                        this.MasterLocks = cache.FindAll(target => target.LockKmkId != 0);
                        break;
                    case MasterLockItemType.Bu:
                        this.MasterLocks = cache.FindAll(target => target.LockBuId != 0);
                        break;
                    case MasterLockItemType.Both:
                        this.MasterLocks = cache;
                        break;
                }

                return true;
            }

            // キャッシュから取得出来ない場合はＢＰに問合せに行く
            var bcAu = BCFactory.Instance.CreateBCAreaUserInternal();
            // The fallback runs only when the cache tool returns null, and it asks for the
            // possibly narrowed item type.
            var masterLockResult = bcAu.GetMasterLock_Internal(itemType);

            if (masterLockResult.Status == BusinessStatus.Error)
            {
                // Unlike RetrieveComp, this path copies the full error code and message instead of
                // a three-character substring.
                this.BusinessResult.SetErrorInfo(masterLockResult.ErrorCode, masterLockResult.ErrorMessage);
                return false;
            }
            this.MasterLocks = masterLockResult.Target;

            return true;
        }

        /// <summary>具象クラスでオーバーライドされるべきメソッドです。</summary>
        protected abstract void CheckMasterLockCore(IKmkMasterLock entity);

        /// <summary>具象クラスでオーバーライドされるべきメソッドです。</summary>
        protected abstract void CheckMasterLockCore(IBuMasterLock entity);

        /// <summary>指定されたエンティティがマスタロックされているかどうかを、エンティティの型に応じて確認します。</summary>
        public void CheckMasterLockHelper(object entity)
        {
            // These are two independent checks, so an entity implementing both interfaces is
            // checked for both kinds of lock.
            var kmk = entity as IKmkMasterLock;
            if (kmk != null)
            {
                this.CheckMasterLock(kmk);
            }

            var bu = entity as IBuMasterLock;
            if (bu != null)
            {
                this.CheckMasterLock(bu);
            }
        }

        /// <summary>指定されたエンティティがマスタロックされているかどうかを確認します。</summary>
        public void CheckMasterLock<T>(IEnumerable<T> collection)
        {
            // The locks are loaded before the loop. If loading fails, nothing in the collection is
            // checked and the error is already on the BusinessResult.
            if (this.MasterLocks == null && this.RetrieveMasterLocks() == false)
            {
                return;
            }

            foreach (var entity in collection)
            {
                this.CheckMasterLockHelper(entity);
            }
        }

        /// <summary>指定されたエンティティがマスタロックされているかどうかを確認します。</summary>
        public void CheckMasterLock(IKmkMasterLock entity)
        {
            this.CheckMasterLockCore(entity);
        }

        /// <summary>指定されたエンティティがマスタロックされているかどうかを確認します。</summary>
        public void CheckMasterLock(IBuMasterLock entity)
        {
            // Bu checks need the company setting. If the company cannot be loaded, the method
            // returns without checking, and under NotManage CheckMasterLockCore is never called.
            if (this.Comp == null && this.RetrieveComp() == false)
            {
                return;
            }

            //  部門管理無しの場合は常にＯＫ
            if (Comp.BuManageMode != BuManageMode.NotManage)
            {
                this.CheckMasterLockCore(entity);
            }
        }

    }

}
