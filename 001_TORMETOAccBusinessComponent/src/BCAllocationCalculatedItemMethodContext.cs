/*
 * Holds the state and the checks for one call on 実績計算項目 items. The caller sets Target or Targets,
 * runs one of the Validate methods, and can read an entity into Source through Retrieve. Each
 * Validate method rebuilds the constraint list and runs it. Around a batch operation,
 * BatchAllLocksRefMaster locks the "AllocationBasis" and "AllocationPattern" masters and keeps the
 * locked records in a field, and BatchUnlock later releases them, so the lock call must come
 * first. RetrieveDatabaseCollationType fills DatabaseCollationType, which the annual-update
 * subclass reads; master-lock handling raises an item's KmkLockType from the locks on its entries'
 * KmkIds. When an inner component returns an error, it is copied into this context's
 * BusinessResult with the inner result attached.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Serves single-entity checks through Target and collection checks through Targets; the
    /// collection side comes from ICollectionMethodContext.
    /// </summary>
    internal class BCAllocationCalculatedItemMethodContext
        : BCMasterLockMasterMethodContextBase
        , ICollectionMethodContext<BEAllocationCalculatedItem>
    {
        /// <summary>
        /// Records locked by BatchAllLocksRefMaster; null until that call succeeds, and set back to
        /// null only when BatchUnlock releases every record.
        /// </summary>
        private List<BEExclusiveRecord> m_LockedRecords;

        /// <summary>
        /// Shared by both entry-count checks: {0} receives the item's Code and {1} its Name.
        /// </summary>
        private const string ExceptionErrorMessage_EntryCount = "実績計算項目 '{0} {1}' に実績計算項目内容を指定してください。";

        #region Constructore
        public BCAllocationCalculatedItemMethodContext()
        {
        }
        public BCAllocationCalculatedItemMethodContext(BusinessResult result)
            : base(result)
        {
        }
        #endregion


        #region Properties
        /// <summary>
        /// マスタ名
        /// </summary>
        public override string MasterName
        {
            get { return "実績計算項目"; }
        }

        /// <summary>
        /// ロック名
        /// </summary>
        public override string LockName
        {
            get { return "AllocationCalculatedItem"; }
        }

        /// <summary>
        /// 更新対象のリスト
        /// </summary>
        public List<BEAllocationCalculatedItem> Targets { get; set; }

        /// <summary>
        /// データベースの照合順序種別
        /// </summary>
        public DatabaseCollationType DatabaseCollationType { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// 実績計算項目の取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>'True：実績計算項目の取得成功、'False：ID に該当する実績計算項目が存在しない</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            //取得キー設定
            BEAllocationCalculatedItemCondition cond = new BEAllocationCalculatedItemCondition();
            // Only Id is set on the condition, so the query selects by that key alone; forUpdate
            // is passed straight through to SelectWrapper.
            cond.Id = id;

            List<BEAllocationCalculatedItem> beList = DAFactory.Instance.CreateDAAllocationCalculatedItem().SelectWrapper(cond, forUpdate);

            // Only the first row becomes Source. When there are no rows, Source is left as it was
            // and the false return tells the caller.
            if ((beList.Count > 0))
            {
                this.Source = beList[0];
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// データベースの照合順序種別を取得する
        /// </summary>
        /// <returns>実行結果</returns>
        public BusinessResult RetrieveDatabaseCollationType()
        {
            BusinessResult<DatabaseCollationType> result = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);

            // On error DatabaseCollationType keeps its previous value, and the returned
            // BusinessResult carries the error.
            if (result.Status == BusinessStatus.Error)
            {
                // Takes the three characters starting at index 8 of the inner error code as this
                // context's error number; for a code built like those in BCCombinationKmkPattern,
                // e.g. "BCCKP020" + "900" = "BCCKP020900", that gives "900". A code shorter than
                // 11 characters makes Substring throw.
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return this.BusinessResult;
            }
            // Stored only on success; CreateUpdateOrgIdTargetList in the annual-update subclass
            // passes this value on.
            this.DatabaseCollationType = result.BusinessValue;

            return this.BusinessResult;
        }

        public bool BatchAllLocksRefMaster()
        {
            // Maps each lock name to the master name shown in messages. The keys are exactly the
            // locks requested, and the lookup on failure relies on the holder's name being one of
            // them.
            Dictionary<string, string> masterLockNameMap = new Dictionary<string, string>
            {
                {"AllocationBasis", "配賦基準" },
                {"AllocationPattern", "配賦パターン" }
            };

            BIExclusiveRecordResult iResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchAllLocks_Internal(masterLockNameMap.Keys.ToList());
            if (iResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(iResult.ErrorCode.Substring(8, 3), iResult.ErrorMessage);
                this.BusinessResult.InnerResult = iResult;
                return false;
            }
            // Not locked means another user holds one of the locks. The first exclusive record
            // tells which master and which user, and the message also names this master and the
            // verb 削除.
            if (!iResult.IsLocked)
            {
                string otherMasterName = masterLockNameMap[iResult.ExclusiveRecords[0].Name];
                string userName = BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(iResult.ExclusiveRecords[0].UserId);
                this.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4(otherMasterName, userName, MasterName, "削除"));
                this.BusinessResult.InnerResult = iResult;
                return false;
            }
            // Kept so that BatchUnlock releases exactly these records later.
            this.m_LockedRecords = iResult.LockedRecords;
            return true;
        }

        /// <summary>
        /// 関連マスタのエントリ情報を更新する
        /// </summary>
        /// <param name="allocationCalculatedItemId">実績計算項目Id</param>
        /// <returns>実行結果</returns>
        public bool ModifyRelationMaster(int allocationCalculatedItemId)
        {
            // Sends this item's Id as a one-element list with item type AllocationCalculatedItem
            // and false to the allocation pattern component, and maps its error the same way as
            // the other inner calls.
            AccBusinessResult iResult = BCFactory.Instance.CreateBCAllocationPatternInternal().ModifyEntry_Internal(EntryItemType.AllocationCalculatedItem, new List<int> { allocationCalculatedItemId }, false);
            if (iResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(iResult.ErrorCode.Substring(8, 3), iResult.ErrorMessage);
                this.BusinessResult.InnerResult = iResult;
                return false;
            }
            return true;
        }

        public bool BatchUnlock()
        {
            // Nothing was locked, or the locks were already released, so the call succeeds without
            // doing anything.
            if (this.m_LockedRecords == null || this.m_LockedRecords.Count == 0)
            {
                return true;
            }

            BusinessResult unlockResult = null;
            // Exists calls Unlock on the records in list order and stops at the first one whose
            // status is Error. unlockResult then holds that failing result, later records are not
            // attempted, and the field stays set.
            if (this.m_LockedRecords.Exists(lockedRecord =>
                {
                    unlockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(lockedRecord);
                    return (unlockResult.Status == BusinessStatus.Error);
                }))
            {
                this.SetConstraintError(unlockResult.ErrorCode.Substring(8, 3), unlockResult.ErrorMessage);
                this.BusinessResult.InnerResult = unlockResult;
                return false;
            }
            // Cleared so that a second call returns true at once.
            this.m_LockedRecords = null;
            return true;
        }

        #region Check Constraint
        /// <summary>
        /// 実績計算項目登録の制約違反チェック
        /// </summary>
        /// <returns>実績計算項目 / 制約違反メッセージ</returns>
        public BusinessEntityResult<BEAllocationCalculatedItem> ValidateCreateConstraints()
        {
            //制約違反チェッククラスの追加
            this.Constraints.Clear();
            // Unlike the modify set, this one has no begin-lock, existence, update or code checks;
            // entry count and a Register input-lock check are included.
            this.Constraints.Add(new ExceptionConstraintNotNull());
            this.Constraints.Add(new ExceptionConstraintSpec());
            this.Constraints.Add(new ExceptionConstraintEntryCount());
            this.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
            //制約違反チェックの実行
            return this.CheckConstraints() as BusinessEntityResult<BEAllocationCalculatedItem>;
        }

        /// <summary>
        /// 実績計算項目更新の制約違反チェック
        /// </summary>
        /// <returns>実績計算項目 / 制約違反メッセージ</returns>
        public BusinessEntityResult<BEAllocationCalculatedItem> ValidateModifyConstraints()
        {
            // Target itself is captured as before, to build the not-exist (003) and update (004)
            // messages.
            BEAllocationCalculatedItem before = this.Target as BEAllocationCalculatedItem;
            //制約違反チェッククラスの追加
            this.Constraints.Clear();
            this.Constraints.Add(new ExceptionConstraintNotNull());
            this.Constraints.Add(new ExceptionConstraintSpec());
            this.Constraints.Add(new ConstraintBeginLock());
            this.Constraints.Add(new ConstraintExist(true, "003",
                                            ErrorMessageConstraint.GetNotExistMessage3("実績計算項目", before)));
            this.Constraints.Add(new ConstraintUpdate("004",
                                            ErrorMessageConstraint.GetUpdateMessage3("実績計算項目", before)));
            this.Constraints.Add(new ExceptionConstraintCode());
            this.Constraints.Add(new ExceptionConstraintEntryCount());
            this.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
            //制約違反チェックの実行
            return this.CheckConstraints() as BusinessEntityResult<BEAllocationCalculatedItem>;
        }

        /// <summary>
        /// 実績計算項目削除の制約違反チェック
        /// </summary>
        /// <returns>実績計算項目 / 制約違反メッセージ</returns>
        public BusinessResult ValidateEraseConstraints()
        {
            // Same as the modify set but without the code and entry-count checks, and the
            // input-lock check uses Erase.
            BEAllocationCalculatedItem before = this.Target as BEAllocationCalculatedItem;
            //制約違反チェッククラスの追加
            this.Constraints.Clear();
            this.Constraints.Add(new ExceptionConstraintNotNull());
            this.Constraints.Add(new ExceptionConstraintSpec());
            this.Constraints.Add(new ConstraintBeginLock());
            this.Constraints.Add(new ConstraintExist(true, "003",
                                            ErrorMessageConstraint.GetNotExistMessage3("実績計算項目", before)));
            this.Constraints.Add(new ConstraintUpdate("004",
                                            ErrorMessageConstraint.GetUpdateMessage3("実績計算項目", before)));
            this.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Erase));
            //制約違反チェックの実行
            return this.CheckConstraints();
        }

        /// <summary>
        /// 実績計算項目更新の制約違反チェック
        /// </summary>
        /// <returns>実績計算項目 / 制約違反メッセージ</returns>
        public BusinessEntityResult<BEAllocationCalculatedItem> ValidateChangeCodeConstraints()
        {
            // Change-code checks are the modify set cut after the update check: no code,
            // entry-count or input-lock checks.
            BEAllocationCalculatedItem before = this.Target as BEAllocationCalculatedItem;
            //制約違反チェッククラスの追加
            this.Constraints.Clear();
            this.Constraints.Add(new ExceptionConstraintNotNull());
            this.Constraints.Add(new ExceptionConstraintSpec());
            this.Constraints.Add(new ConstraintBeginLock());
            this.Constraints.Add(new ConstraintExist(true, "003",
                                            ErrorMessageConstraint.GetNotExistMessage3("実績計算項目", before)));
            this.Constraints.Add(new ConstraintUpdate("004",
                                            ErrorMessageConstraint.GetUpdateMessage3("実績計算項目", before)));
            //制約違反チェックの実行
            return this.CheckConstraints() as BusinessEntityResult<BEAllocationCalculatedItem>;
        }

        /// <summary>
        /// 実績計算項目取得(複数件)の制約違反チェック
        /// </summary>
        /// <returns>実績計算項目 / 制約違反メッセージ</returns>
        public BusinessEntityResult<List<BEAllocationCalculatedItem>> ValidateFindConstraints()
        {
            //制約違反チェッククラスの追加
            this.Constraints.Clear();
            // Find checks only the condition spec.
            this.Constraints.Add(new ExceptionConstraintConditionSpec());
            //制約違反チェックの実行
            return this.CheckConstraints() as BusinessEntityResult<List<BEAllocationCalculatedItem>>;
        }

        /// <summary>
        /// 制約違反チェック(Get用)
        /// </summary>
        /// <param name="forUpdate">更新を行うかどうか</param>
        /// <returns>BusinessEntityWithLockResult</returns>
        public BusinessEntityWithLockResult<BEAllocationCalculatedItem> ValidateGetConstraints(
            bool forUpdate)
        {
            this.Constraints.Clear();
            // The begin-lock check is added only when forUpdate is true; the existence check with
            // error number 003 runs in both cases.
            if (forUpdate)
            {
                this.Constraints.Add(new ConstraintBeginLock());
            }
            this.Constraints.Add(new ConstraintExist(false, "003",
                                            ErrorMessageConstraint.GetNotExistMessage1("実績計算項目")));
            // 制約違反チェック実行
            return this.CheckConstraints()
                as BusinessEntityWithLockResult<BEAllocationCalculatedItem>;
        }

        /// <summary>
        /// 実績計算項目取得（件数）の制約違反チェック
        /// </summary>
        /// <returns>結果</returns>
        public BusinessIntResult ValidateGetCountConstraints()
        {
            //制約違反チェッククラスの追加
            this.Constraints.Clear();
            this.Constraints.Add(new ExceptionConstraintConditionSpec());
            //制約違反チェックの実行
            return this.CheckConstraints() as BusinessIntResult;
        }

        /// <summary>
        /// 実績計算項目複数件登録の制約違反チェック
        /// </summary>
        /// <returns>実績計算項目 / 制約違反メッセージ</returns>
        public BusinessEntityResult<List<BEAllocationCalculatedItem>> ValidateBatchCreateConstraints()
        {
            //制約違反チェッククラスの追加
            this.Constraints.Clear();
            // Batch create checks the whole Targets list instead of Target, with collection
            // versions of the null, spec and entry-count checks.
            this.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEAllocationCalculatedItem>());
            this.Constraints.Add(new ExceptionConstraintCollectionSpec<BEAllocationCalculatedItem>());
            this.Constraints.Add(new ExceptionConstraintCollectionEntryCount());
            //制約違反チェックの実行
            return this.CheckConstraints() as BusinessEntityResult<List<BEAllocationCalculatedItem>>;
        }
        #endregion

        #endregion

        #region Protected Methods
        protected override MasterLockItemType GetMasterLockSelectType
        {
            // Master locks for this item are selected with the Km type.
            get { return MasterLockItemType.Km; }
        }

        #region マスタロック更新判定
        
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // Locks are loaded on first use. If loading fails, the entity is left unchanged.
            if (MasterLocks == null && !RetrieveMasterLocks())
            {
                return;
            }
            BEAllocationCalculatedItem beAllocationCalculatedItem = entity as BEAllocationCalculatedItem;
            if (beAllocationCalculatedItem == null)
            {
                throw new TormetoArgumentException("想定されていない型の IKmkMasterLock が渡されました。");
            }
            // The distinct KmkIds of all entries, so each lock is matched with a set lookup.
            HashSet<int> kmkIdHashSet = new HashSet<int>(beAllocationCalculatedItem.AllocationCalculatedItemEntryList.Select(target=>target.KmkId));

            this.MasterLocks.ForEach(maserLock =>
            {
                // A lock counts only if its LockKmkId is one of the entry KmkIds, and it replaces
                // KmkLockType only when CompareTo reports the current type as lower (-1). For
                // entries with KmkIds 10 and 20, a lock on 30 is ignored, and locks on 10 and 20
                // leave the higher of their two types.
                if (kmkIdHashSet.Contains(maserLock.LockKmkId) && beAllocationCalculatedItem.KmkLockType.CompareTo(maserLock.LockType)==-1)
                {
                    beAllocationCalculatedItem.KmkLockType = maserLock.LockType;
                }
            });

            // Called after all locks are applied, so the blanking depends on the final
            // KmkLockType.
            CoverEntity(beAllocationCalculatedItem);
        }

        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            //BEAllocationCalculatedItem 現在は部門マスタを管理していないので処理不要
        }
        #endregion

        private void CoverEntity(BEAllocationCalculatedItem entity)
        {
            // Name and Kana are emptied only for NotChange; any other lock type leaves the entity
            // as it is.
            if (entity.KmkLockType == MasterLockType.NotChange)
            {
                entity.Name = string.Empty;
                entity.Kana = string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// エントリ情報未設定制約違反チェッククラス
        /// </summary>
        private class ExceptionConstraintEntryCount : IBusinessConstraint
        {
            /// <summary>
            /// 実績計算項目 / エントリ情報未設定の制約違反をチェックする
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                // Works on the single Target. A Target of another type is treated as an argument
                // error rather than a constraint violation.
                BEAllocationCalculatedItem target =
                    (methodContext.Target as BEAllocationCalculatedItem);
                if (target == null)
                {
                    throw new TormetoArgumentException(
                        "BCMethodContext の Target にセットされた値が "
                        + "BEAllocationCalculatedItem 型かどうかを確認してください。");
                }
                // A null list and an empty list are both rejected, with a warning-level exception
                // that names the item by Code and Name.
                if (target.AllocationCalculatedItemEntryList == null
                    || target.AllocationCalculatedItemEntryList.Count == 0)
                {
                    throw new TormetoBCException(
                        string.Format(ExceptionErrorMessage_EntryCount, target.Code, target.Name),
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// エントリ情報未設定制約違反チェッククラス
        /// </summary>
        private class ExceptionConstraintCollectionEntryCount : IBusinessConstraint
        {
            /// <summary>
            /// 実績計算項目 / エントリ情報未設定の制約違反をチェックする
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                // Works on the context's Targets instead of Target, so it serves the batch create
                // check.
                BCAllocationCalculatedItemMethodContext target =
                    (methodContext as BCAllocationCalculatedItemMethodContext);
                if (!(methodContext is BCAllocationCalculatedItemMethodContext))
                {
                    throw new TormetoArgumentException("想定されていない型のMethodContextが渡されました。");
                }
                // Find returns only the first item without entries, so only that item is named in
                // the message even if several lack entries.
                BEAllocationCalculatedItem invalidItem = target.Targets.Find(t => t.AllocationCalculatedItemEntryList == null || t.AllocationCalculatedItemEntryList.Count == 0);
                if (invalidItem != null)
                {
                    throw new TormetoBCException(
                        string.Format(ExceptionErrorMessage_EntryCount, invalidItem.Code, invalidItem.Name),
                        EventLogEntryType.Warning);
                }
            }
        }
    }
}
