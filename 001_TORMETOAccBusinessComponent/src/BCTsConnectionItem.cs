/*
 * Provides create, modify, bulk-modify, search and yearly-carryover operations for 達人シリーズ連動項目
 * headers and their entry rows, handing all persistence to the DATsConnectionItem object from
 * DAFactory. The public write methods share one sequence: build a BCTsConnectionItemMethodContext
 * holding the target list and method code, run its constraints, return early on an Error status,
 * make the database call, turn known unique-key or foreign-key violations into constraint errors,
 * and call Unlock only after the write succeeds. The nested constraint classes read the targets,
 * cached source rows and master locks from that shared context and report failures through
 * SetConstraintError. The context class loads existing rows and supplies the master name, lock
 * name and lock item type that its base class requires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>達人シリーズ連動項目を処理するビジネスコンポーネント</summary>
    [ExceptionContext(BCTsConnectionItem.Info, BCTsConnectionItem.ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    [OperationLogContext]
    public class BCTsConnectionItem : ContextBoundObject, IBCTsConnectionItemInternal, IBCTsConnectionItem
    {
        #region Constant
        /// <summary>
        /// Used as the exception-context label and as the master name inside the foreign-key error
        /// message.
        /// </summary>
        internal const string Info = "達人シリーズ連動項目";
        /// <summary>
        /// The method error codes in the attributes join three parts, e.g. Create gives "BCTCI" +
        /// "BCTCI010" + "900" = "BCTCIBCTCI010900".
        /// </summary>
        internal const string ErrCode = "BCTCI";
        internal const string ExpErrCode = "900";
        const string MethodCode_Create = "BCTCI010";
        const string MethodCode_Modify = "BCTCI020";
        const string MethodCode_Find = "BCTCI050";
        const string MethodCode_ModifyEntry_Internal = "BCTCI510";
        const string MethodCode_BatchModify = "BCTCI603";
        const string MethodCode_UpdateAnnual_Internal = "BCTCI951";

        /// <summary>
        /// DB依存の制約。
        /// </summary>
        internal static class DbConstraints
        {

            /// <summary>
            /// Constraint names as the database reports them. The catch blocks compare the
            /// exception's Constraint name with these strings, so they must match the schema names
            /// exactly.
            /// </summary>
            public const string PK_TsConnectionItem = "PK_TsConnectionItem";
            /// <summary>
            /// Matched in each DuplicateKeyConstraintException handler and turned into unique error
            /// "010". It signals the same KmkId appearing twice under one connection item.
            /// </summary>
            public const string UK_TsConnectionItemEntry_TsConnectionItemId_KmkId = "UK_TsConnectionItemEntry_TsConnectionItemId_KmkId";
            /// <summary>
            /// Matched in each ReferenceConstraintException handler and turned into reference error
            /// "007". It signals an entry KmkId with no matching account.
            /// </summary>
            public const string FK_TsConnectionItemEntry_KmkId = "FK_TsConnectionItemEntry_KmkId";


        }
        #endregion                

        #region IF実装
        /// <summary>作成します。</summary>
        /// <param name="beTsConnectionItem">BE達人シリーズ連動項目</param>
        /// <returns>BE達人シリーズ連動項目</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Create, "達人シリーズ連動項目を作成")]
        public BusinessEntityResult<List<BETsConnectionItem>> Create(List<BETsConnectionItem> beTsConnectionItemList)
        {
            // The empty result gets its status from CheckConstraints and its Target from the
            // insert.
            BusinessEntityResult<List<BETsConnectionItem>> result = new BusinessEntityResult<List<BETsConnectionItem>>();
            // The constraints go into the context's Constraints collection, and CheckConstraints
            // runs them against Targets. Null and spec checks come before the lock constraints.
            BCTsConnectionItemMethodContext methodContext = new BCTsConnectionItemMethodContext(result)
            {
                Targets = beTsConnectionItemList,
                MethodCode = MethodCode_Create,
                Constraints =
                {
                    new ExceptionConstraintCollectionNotNull<BETsConnectionItem>(),
                    new ExceptionConstraintCollectionSpec<BETsConnectionItem>(), 
                    new ConstraintBeginAllLocks(),
                    new ConstraintInputLockTsConnectionItem()
                }
            };

            // The result is replaced by the one CheckConstraints returns. Any constraint that
            // called SetConstraintError leaves an Error status here.
            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BETsConnectionItem>>;
            if (result.Status == BusinessStatus.Error)
            {
                // An early return means nothing has been written and Unlock is not called on this
                // path.
                return result;
            }

            // Only the insert sits inside the try, so only database constraint exceptions raised
            // by BatchInsertWrapper are translated below.
            try
            {
                // BatchInsertWrapper returns the list to expose as Target, and the result carries
                // it back to the caller.
                result.Target = DAFactory.Instance
                    .CreateDATsConnectionItem()
                    .BatchInsertWrapper(beTsConnectionItemList);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                // Stays null only on paths that rethrow, so SetConstraintError always receives a
                // built constraint.
                ConstraintUnique constraint = null;
                switch (ex.Constraint)
                {
                    // A duplicate on the entry's (TsConnectionItemId, KmkId) key becomes a
                    // user-facing unique error, not an exception.
                    case DbConstraints.UK_TsConnectionItemEntry_TsConnectionItemId_KmkId:
                        constraint = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("達人シリーズ連動項目内容"));
                        break;
                    default:
                        // Any other unique violation, including one on the header primary key, is
                        // rethrown unchanged with `throw;` to keep the original stack.
                        throw;
                }
                // SetConstraintError records the error on the context's result and returns it, so
                // the caller gets an Error status in place of an exception.
                return methodContext.SetConstraintError(constraint) as BusinessEntityResult<List<BETsConnectionItem>>;
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraint = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_TsConnectionItemEntry_KmkId:
                        // An entry pointing at a missing account becomes reference error "007"
                        // naming 勘定科目.
                        constraint = new ConstraintReferenceTo("007", string.Format(ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目")));
                        break;
                    default:
                        // A foreign-key violation on any other constraint name is rethrown.
                        throw;
                }
                return methodContext.SetConstraintError(constraint) as BusinessEntityResult<List<BETsConnectionItem>>;
            }
            // Reached only after the insert succeeds, so locks are released only on the success
            // path.
            methodContext.Unlock();
            return result;
        }

        /// <summary>更新します。</summary>
        /// <param name="beTsConnectionItem">BE達人シリーズ連動項目</param>
        /// <returns>BE達人シリーズ連動項目</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Modify, "達人シリーズ連動項目を修正")]
        public BusinessEntityResult<List<BETsConnectionItem>> Modify(List<BETsConnectionItem> beTsConnectionItemList)
        {
            // Follows the same flow as Create, but writes through BatchUpdateWrapper and adds the
            // existing-row check.
            BusinessEntityResult<List<BETsConnectionItem>> result = new BusinessEntityResult<List<BETsConnectionItem>>();
            // ConstraintUpdateTsConnectionItem runs after the locks are taken and before the
            // input-lock check. It loads stored rows into SourceDict for comparison with each
            // target.
            BCTsConnectionItemMethodContext methodContext = new BCTsConnectionItemMethodContext(result)
            {
                Targets = beTsConnectionItemList,
                MethodCode = MethodCode_Modify,
                Constraints =
                {
                    new ExceptionConstraintCollectionNotNull<BETsConnectionItem>(),
                    new ExceptionConstraintCollectionSpec<BETsConnectionItem>(),
                    new ConstraintBeginAllLocks(),
                    new ConstraintUpdateTsConnectionItem(),
                    new ConstraintInputLockTsConnectionItem(),
                }
            };

            // An Error status from any constraint, including the update check that stops at the
            // first failing target, ends the method here.
            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BETsConnectionItem>>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                // Needed as the out argument of BatchUpdateWrapper. The returned list, not this
                // count, becomes Target.
                int updateRows = 0;
                result.Target = DAFactory.Instance
                    .CreateDATsConnectionItem()
                    .BatchUpdateWrapper(beTsConnectionItemList, out updateRows);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraint = null;
                switch (ex.Constraint)
                {
                    // The same unique-key mapping as Create, because an update can also repeat a
                    // KmkId within one item.
                    case DbConstraints.UK_TsConnectionItemEntry_TsConnectionItemId_KmkId:
                        constraint = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("達人シリーズ連動項目内容"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraint) as BusinessEntityResult<List<BETsConnectionItem>>;
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraint = null;
                switch (ex.Constraint)
                {
                    // The same foreign-key mapping as Create, for entries updated to point at a
                    // missing account.
                    case DbConstraints.FK_TsConnectionItemEntry_KmkId:
                        constraint = new ConstraintReferenceTo("007", string.Format(ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目")));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraint) as BusinessEntityResult<List<BETsConnectionItem>>;
            }
            // Released only after BatchUpdateWrapper returns without an exception.
            methodContext.Unlock();
            return result;
        }

        /// <summary>検索します。</summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>対象となるBE</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BETsConnectionItem>> Find(BETsConnectionItemCondition beCondition)
        {
            // A read-only search: no lock constraints and no Unlock call.
            BusinessEntityResult<List<BETsConnectionItem>> result = new BusinessEntityResult<List<BETsConnectionItem>>();
            // The variable has base type BCMethodContext because only Condition, MethodCode and
            // Constraints are set. Targets is left unset.
            BCMethodContext methodContext = new BCTsConnectionItemMethodContext(result)
            {
                Condition = beCondition,
                MethodCode = MethodCode_Find,
                Constraints = { new ExceptionConstraintConditionSpec() }
            };

            // Only the condition spec check runs before the query.
            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BETsConnectionItem>>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Target is the list SelectWrapper returns for beCondition.
            result.Target = DAFactory.Instance
                .CreateDATsConnectionItem()
                .SelectWrapper(beCondition);
            return result;
        }
        #endregion

        #region IBCTsConnectionItemInternal
        /// <summary>達人シリーズ連動項目明細削除</summary>
        /// <returns>AccBusinessResult</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_ModifyEntry_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        AccBusinessResult IBCTsConnectionItemInternal.ModifyEntry_Internal(List<int> idList)
        {
            // Runs no constraint checks, so the returned result always has its default status
            // unless the delete throws.
            AccBusinessResult result = new AccBusinessResult();
            // Removes the entry rows tied to the given ids through the data access layer, then
            // returns the fresh result.
            DAFactory.Instance.CreateDATsConnectionItem().DeleteRefKmkTsConnectionItem(idList);
            return result;
        }

        /// <summary>一括更新を行います。</summary>
        /// <param name="beTsConnectionItemList">BE達人シリーズ連動項目リスト</param>
        /// <returns>BE達人シリーズ連動項目リスト</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_BatchModify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Modify, "達人シリーズ連動項目を修正")]
        public BusinessEntityResult<List<BETsConnectionItem>> BatchModify(List<BETsConnectionItem> beTsConnectionItemList)
        {
            // Same flow as Create except for the write call and how the constraints are supplied.
            BusinessEntityResult<List<BETsConnectionItem>> result = new BusinessEntityResult<List<BETsConnectionItem>>();
            // Constraints is not set here. The list is passed straight to the generic
            // CheckConstraints overload below.
            BCTsConnectionItemMethodContext methodContext = new BCTsConnectionItemMethodContext(result)
            {
                Targets = beTsConnectionItemList,
                MethodCode = MethodCode_BatchModify
            };

            // The generic overload returns the typed result directly, so no `as` cast is needed.
            // It runs null, spec, begin-locks and input-lock checks, without the existing-row
            // update check that Modify uses.
            result = methodContext.CheckConstraints<BusinessEntityResult<List<BETsConnectionItem>>>(
                new List<IBusinessConstraint>()
                {
                    new ExceptionConstraintCollectionNotNull<BETsConnectionItem>(),
                    new ExceptionConstraintCollectionSpec<BETsConnectionItem>(),
                    new ConstraintBeginAllLocks(),
                    new ConstraintInputLockTsConnectionItem()
                });
            // An early return skips UpdateAll and Unlock.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                // UpdateAll writes the whole list, and its return value becomes Target.
                result.Target = DAFactory.Instance
                    .CreateDATsConnectionItem()
                    .UpdateAll(beTsConnectionItemList);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                // Each case builds its constraint and returns at once, so no null placeholder
                // variable is needed.
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_TsConnectionItemEntry_TsConnectionItemId_KmkId:
                        ConstraintUnique constraint = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("達人シリーズ連動項目内容"));
                        return methodContext.SetConstraintError(constraint) as BusinessEntityResult<List<BETsConnectionItem>>;
                    default:
                        throw;
                }
            }
            catch (ReferenceConstraintException ex)
            {
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_TsConnectionItemEntry_KmkId:
                        // Unlike Create and Modify, the message is passed without wrapping it in
                        // string.Format.
                        ConstraintReferenceTo constraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
                        return methodContext.SetConstraintError(constraint) as BusinessEntityResult<List<BETsConnectionItem>>;
                    default:
                        throw;
                }
            }
            // Locks are released only when UpdateAll completes without a translated or rethrown
            // exception.
            methodContext.Unlock();
            return result;
        }

        /// <summary>年度更新用達人シリーズ連動項目更新処理。</summary>
        /// <returns>達人シリーズ連動項目更新結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_UpdateAnnual_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BETsConnectionItem>> IBCTsConnectionItemInternal.UpdateAnnual_Internal(List<BEKmk> beKmkList, List<BETsConnectionItem> beTsConnectionItemList, bool reUpdate)
        {
            // Year-update path for the internal interface: only null and spec checks run, with no
            // lock constraints and no Unlock.
            BusinessEntityResult<List<BETsConnectionItem>> result = new BusinessEntityResult<List<BETsConnectionItem>>();

            // The constraints only validate the incoming list. The existing-row and input-lock
            // checks used by Modify do not apply here.
            BCTsConnectionItemMethodContext methodContext = new BCTsConnectionItemMethodContext(result)
            {
                Targets = beTsConnectionItemList,
                MethodCode = MethodCode_UpdateAnnual_Internal,
                Constraints =
                {
                    new ExceptionConstraintCollectionNotNull<BETsConnectionItem>(),
                    new ExceptionConstraintCollectionSpec<BETsConnectionItem>(),
                }
            };

            // A null list or one failing the spec check returns here before any remapping or
            // write.
            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BETsConnectionItem>>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 再度更新処理
            if (reUpdate)
            {
                // Maps each carried-over account by OrgId to its new record. Accounts with OrgId 0
                // or less are skipped. beKmkList must be non-null when reUpdate is true, and a
                // repeated positive OrgId makes ToDictionary throw ArgumentException.
                Dictionary<int, BEKmk> beKmkDic = beKmkList.Where(target => target.OrgId > 0).
                                                                       ToDictionary(target => target.OrgId);

                // Collects every entry of every item, after remapping, for the bulk entry insert.
                List<BETsConnectionItemEntry> insertEntryList = new List<BETsConnectionItemEntry>();

                // Entries are changed in place, so the callers' BETsConnectionItemEntry objects
                // keep the new KmkId afterwards.
                beTsConnectionItemList.ForEach(delegate(BETsConnectionItem target)
                {
                    // Example: a BEKmk with OrgId 15 and Id 42 turns an entry's KmkId 15 into 42.
                    // An entry whose KmkId matches no OrgId keeps its value.
                    target.TsConnectionItemEntry.ForEach(targetEntry =>
                    {
                        if (beKmkDic.ContainsKey(targetEntry.KmkId))
                        {
                            // Rewrites the old-year account id to the new account's Id so entries
                            // refer to the current records.
                            targetEntry.KmkId = beKmkDic[targetEntry.KmkId].Id;
                        }
                    });
                    // Each item's entries are appended after its own remapping, so insertEntryList
                    // holds the entries in item order.
                    insertEntryList.AddRange(target.TsConnectionItemEntry);
                });

                // データが存在するかどうか
                if (new BCTsConnectionItem().Find(null).Target.Count > 0)
                {
                    // 既存データの更新
                    List<int> idList = beTsConnectionItemList.Select(target => target.Id).ToList();
                    // For existing data, only entry rows are replaced: entries under the given
                    // item ids are deleted, then the remapped entries are inserted. Header rows
                    // are not rewritten.
                    DAFactory.Instance.CreateDATsConnectionItem().BatchDeleteEntry(idList);
                    // Runs after the delete, so re-inserted entries with the same (item id, KmkId)
                    // pair do not collide with the old ones.
                    DAFactory.Instance.CreateDATsConnectionItem().BatchInsertEntry(insertEntryList);
                    // Target is the input list itself, holding the remapped KmkIds.
                    result.Target = beTsConnectionItemList;
                    return result;
                }
            }

            // 新規データ登録処理
            // 連動項目情報は全て新規登録になります
            beTsConnectionItemList.ForEach(target => target.Id = 0);
            // Reached when reUpdate is false, or when it is true but the table is empty. In the
            // second case the entries were already remapped above. With every Id set to 0,
            // BatchInsertWrapper inserts all items as new rows.
            result.Target = DAFactory.Instance
                .CreateDATsConnectionItem()
                .BatchInsertWrapper(beTsConnectionItemList);
            return result;
        }

        #endregion

        #region Constraints
        /// <summary>ConstraintUpdateTsConnectionItem</summary>
        private sealed class ConstraintUpdateTsConnectionItem : IBusinessConstraint
        {
            /// <summary>達人シリーズ連動項目の重複を更新します。</summary>
            public void Check(BCMethodContext methodContext)
            {
                // Any other context type makes the check a silent pass.
                BCTsConnectionItemMethodContext bcMethodContext = methodContext as BCTsConnectionItemMethodContext;
                // 強制リターンが必要なので IsNull は使用しない
                if (bcMethodContext == null)
                {
                    // Returns without recording an error, so a wrong context type never blocks the
                    // operation.
                    return;
                }

                // 検索条件セット
                List<int> idList = new List<int>();
                // Targets must be non-null here, which the earlier collection-not-null constraint
                // is meant to cover.
                bcMethodContext.Targets.ForEach(target => idList.Add(target.Id));
                if (!(idList.Count > 0))
                {
                    // An empty target list has nothing to compare and passes.
                    return;
                }

                // 既存明細を取得
                if (!bcMethodContext.RetrieveSourceDictionary(idList))
                {
                    // If no stored rows match, the check passes, leaving the failure to the update
                    // itself.
                    return;
                }

                // This cached dictionary is filled once per context by RetrieveSourceDictionary.
                Dictionary<int, BETsConnectionItem> sourceDict = bcMethodContext.SourceDict;

                // 既存データとの重複があるかをチェック
                // 重複エラーが起きたらチェック終了
                bcMethodContext.Targets.Exists(delegate(BETsConnectionItem target)
                {
                    // Targets with no stored row, such as new ids, are skipped.
                    if (sourceDict == null || !sourceDict.ContainsKey(target.Id))
                    {
                        return false;
                    }

                    // A throwaway context pairs one target with its stored row so that the
                    // single-item ConstraintUpdate can compare them.
                    BCMethodContext bcContext = new BCTsConnectionItemMethodContext()
                    {
                        Target = target,
                        Source = sourceDict[target.Id]
                    };
                    // The error message names the master and the target's Name. Code "004" is the
                    // update-conflict code.
                    BusinessResult result = bcContext.CheckConstraint(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2(bcMethodContext.MasterName, target.Name)));

                    if (result.Status == BusinessStatus.Error)
                    {
                        // Copies the sub-context's error onto the outer context, whose result the
                        // calling method returns.
                        bcMethodContext.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                        // Returning true makes Exists stop, so only the first failing target is
                        // reported.
                        return true;
                    }

                    return false;
                });
            }
        }

        /// <summary>ConstraintInputLockTsConnectionItem</summary>
        private sealed class ConstraintInputLockTsConnectionItem : IBusinessConstraint
        {
            /// <summary>入力ロックマスター制約チェック。</summary>
            public void Check(BCMethodContext methodContext)
            {
                // As in the update check, any other context type passes silently.
                BCTsConnectionItemMethodContext bcMethodContext = methodContext as BCTsConnectionItemMethodContext;
                if (bcMethodContext == null)
                {
                    return;
                }

                // マスターロック情報を取得
                if (!bcMethodContext.RetrieveMasterLocks())
                {
                    // If no master lock information can be retrieved, the check passes.
                    return;
                }

                // Keyed by LockKmkId. Two locks for the same account would make ToDictionary throw
                // ArgumentException.
                Dictionary<int, BEMasterLock> kmkLockDict = bcMethodContext.MasterLocks.ToDictionary(target => target.LockKmkId);

                // コードに入力ロックの勘定科目があるかチェック（エラーが終了時はチェック終了）
                foreach (var beCheckItem in bcMethodContext.Targets)
                {
                    // A target fails if any of its entries uses an account whose lock type is
                    // anything other than None. An account with no lock entry is allowed.
                    if (beCheckItem.TsConnectionItemEntry.Exists(entry =>
                        kmkLockDict.ContainsKey(entry.KmkId)
                        && kmkLockDict[entry.KmkId].LockType != MasterLockType.None))
                    {
                        // Reports one "011" error for 勘定科目 with 登録, whichever target or entry
                        // triggered it.
                        bcMethodContext.SetConstraintError(
                            "011",
                            ErrorMessageConstraint.GetMasterLockMessage1("勘定科目", "登録"));
                        // Stops at the first locked target, so later targets are not examined.
                        return;
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>達人シリーズ連動項目制約チェック</summary>
    class BCTsConnectionItemMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BETsConnectionItem>
    {
        #region MethodContext共通
        /// <summary>データアクセス。</summary>
        DATsConnectionItem m_DataAccess = DAFactory.Instance.CreateDATsConnectionItem();

        /// <summary>インスタンスを初期化します。</summary>
        public BCTsConnectionItemMethodContext() { }

        /// <summary>インスタンスを初期化します。</summary>
        public BCTsConnectionItemMethodContext(BusinessResult result)
            : base(result) { }

        /// <summary>マスター名。</summary>
        public override string MasterName
        {
            // Used in the update-conflict message built by ConstraintUpdateTsConnectionItem.
            get { return "達人シリーズ連動項目"; }
        }
        /// <summary>ロックテーブル名。</summary>
        public override string LockName
        {
            // The lock table name given to the base class for this master.
            get { return "TsConnectionItem"; }
        }

        /// <summary>登録、修正、削除の対象となるIDを指定して情報検索します。</summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新用に取得する場合はTrue</param>
        /// <returns>対象BEが参照ロックできたらTrue、それ以外はFalse</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // The lookup is by a single Id.
            BETsConnectionItemCondition condition = new BETsConnectionItemCondition
            {
                Id = id
            };
            // forUpdate is passed straight through, so the lock behaviour of the read depends on
            // the caller's flag.
            List<BETsConnectionItem> mlist = this.m_DataAccess.SelectWrapper(condition, forUpdate);

            if (mlist.Count > 0)
            {
                // Only the first match is kept as Source. Any further rows are ignored.
                this.Source = mlist[0];
                return true;
            }

            // Source is left unchanged when nothing is found.
            return false;
        }

        /// <summary>検索結果</summary>
        public Dictionary<int, BETsConnectionItem> SourceDict { get; private set; }

        /// <summary>原本の上書き前Beの取得。</summary>
        /// <param name="idList">Keyリスト</param>
        /// <returns>取得できたかどうか</returns>
        public bool RetrieveSourceDictionary(List<int> idList)
        {
            // Cached after the first successful load. Later calls return true without querying,
            // even when given a different idList.
            if (this.SourceDict != null)
            {
                return true;
            }

            // 検索条件を作成
            BETsConnectionItemCondition condition = new BETsConnectionItemCondition
            {
                IdCollection = idList,
                IdOperator = WhereQueryOperator.Between
            };

            // The Between operator is applied to IdCollection, and the dictionary holds whatever
            // rows the query returns. This is why callers use ContainsKey rather than assuming
            // each id is present.
            var beList = m_DataAccess.SelectWrapper(condition);
            if (beList.Count == 0)
            {
                // An empty result leaves SourceDict null, so a later call queries again.
                return false;
            }

            // 検索結果の Dictionary を作成
            this.SourceDict = beList.ToDictionary(target => target.Id);

            // From here on SourceDict is non-null and keyed by Id. Duplicate Ids in the query
            // result would make ToDictionary throw before this point.
            return true;
        }

        /// <summary>ターゲットリスト</summary>
        public List<BETsConnectionItem> Targets { get; set; }
        #endregion

        #region Implements ConstraintBCMasterLockMaster
        /// <summary>ロック対象区分を返します。</summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            // Tells the base class that this master's locks are account (Kmk) locks, which matches
            // the LockKmkId lookup in the input-lock constraint.
            get { return MasterLockItemType.Kmk; }
        }

        /// <summary>勘定科目のマスターロックについては追加のチェックを行いません。</summary>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
        }

        /// <summary>部門のマスターロックについては追加のチェックを行いません。</summary>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
        }
        #endregion
    }
}
