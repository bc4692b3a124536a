/*
 * Business component for the foreign currency master. Each operation builds a
 * BCForeignCurrencyMethodContext, attaches constraint objects and runs CheckConstraints. The
 * data-access object from DAFactory is called only when the status is not Error. Write operations
 * turn a violation of the code unique constraint into a ConstraintUnique error, and turn reference
 * violations on delete into reference errors. On success they call Unlock and fill the @Code and
 * @Name placeholders of the operation log text. The internal interface methods for batch create
 * and annual update share the private BatchCreate; the organisation ID update and Hs ID clearing
 * methods go straight to the data layer after their checks.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// （会計BC）外貨
    /// </summary>
    [
    ExceptionContext(BCForeignCurrency.Info, BCForeignCurrency.ErrCode, ServerLayerType.BusinessComponent),
    LoggingContext,
    SessionContext(SessionMode.Required),
    OperationLogContext
    ]
    public class BCForeignCurrency : ContextBoundObject, IBCForeignCurrencyInternal, IBCForeignCurrency
    {
        #region 定数

        /// <summary>
        /// Used as the master name in error messages and returned by the method context's
        /// MasterName.
        /// </summary>
        internal const string Info = "外貨";

        /// <summary>
        /// Prefix for every method code. A method code appends a three-digit number, and the
        /// MethodException ErrCode then appends ExpErrCode: for example, "BCFRC" + "010" + "900"
        /// gives "BCFRC010900".
        /// </summary>
        internal const string ErrCode = "BCFRC";

        internal const string ExpErrCode = "900";

        /// <summary>
        /// Method codes are passed to the method context and, with ExpErrCode added, to the
        /// MethodException attributes.
        /// </summary>
        private const string MethodCode_Create = ErrCode + "010";
        private const string MethodCode_Modify = ErrCode + "020";
        private const string MethodCode_Erase = ErrCode + "030";
        private const string MethodCode_Find = ErrCode + "050";
        private const string MethodCode_Get = ErrCode + "060";
        private const string MethodCode_GetCount = ErrCode + "070";
        private const string MethodCode_ChangeCode = ErrCode + "080";
        private const string MethodCode_BatchCreate = ErrCode + "601";
        private const string MethodCode_UpdateOrgID = ErrCode + "602";
        private const string MethodCode_UpdateAnnual = ErrCode + "603";
        private const string MethodCode_ClearHsID = ErrCode + "922";

        #region データベース制約
        /// <summary>データベース制約名</summary>
        internal static class DbConstraints
        {
            public const string PK_ForeignCurrency = "PK_ForeignCurrency";
            /// <summary>
            /// Compared with DuplicateKeyConstraintException.Constraint in the catch filters, so
            /// only a duplicate currency code becomes a user-facing unique error.
            /// </summary>
            public const string UK_ForeignCurrency_Code = "UK_ForeignCurrency_Code";
        }
        #endregion

        #endregion

        #region public メソッド

        /// <summary>
        /// 外貨を新規登録します。
        /// </summary>
        /// <param name="beForeignCurrency">外貨</param>
        /// <returns>新しく作成された外貨を含む結果</returns>
        [
        MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Create, "外貨[@Code @Name]を作成")
        ]
        public BusinessEntityResult<BEForeignCurrency> Create(BEForeignCurrency beForeignCurrency)
        {
            BusinessEntityResult<BEForeignCurrency> result = new BusinessEntityResult<BEForeignCurrency>();
            // Create builds its context by hand instead of using CreateWriteContext. It has no
            // lock, existence or update-date check on a single row; it takes
            // ConstraintBeginAllLocks instead.
            BCForeignCurrencyMethodContext methodContext = new BCForeignCurrencyMethodContext(result);
            methodContext.Target = beForeignCurrency;
            methodContext.MethodCode = MethodCode_Create;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            // CheckConstraints returns the result cast back to the entity result type. On Error,
            // nothing is inserted and the constraint's error result is returned.
            result = (BusinessEntityResult<BEForeignCurrency>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                // Insert returns the stored entity, which becomes the result Target.
                result.Target = DAFactory.Instance.CreateDAForeignCurrency().Insert(beForeignCurrency);
            }
            catch (DuplicateKeyConstraintException ex) when (ex.Constraint == DbConstraints.UK_ForeignCurrency_Code)
            {
                // The when filter limits this catch to the code unique constraint. Any other
                // duplicate-key violation leaves the method as an exception.
                return (BusinessEntityResult<BEForeignCurrency>)methodContext.SetConstraintError(GetConstraintUnique(beForeignCurrency));
            }

            // Releases the lock taken by the lock constraint, after the write has succeeded.
            methodContext.Unlock();
            // Fills the @Code and @Name placeholders in the OperationLogEntry text from the
            // submitted entity.
            SetOpLogSummary(beForeignCurrency);
            return result;
        }

        /// <summary>
        /// 外貨を更新します。
        /// </summary>
        /// <param name="beForeignCurrency">外貨</param>
        /// <returns>更新された外貨を含む結果</returns>
        [
        MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Modify, "外貨[@Code @Name]を修正")
        ]
        public BusinessEntityResult<BEForeignCurrency> Modify(BEForeignCurrency beForeignCurrency)
        {
            BusinessEntityResult<BEForeignCurrency> result = new BusinessEntityResult<BEForeignCurrency>();
            // The shared write context adds null, spec, row lock, existence and update-date
            // checks.
            BCForeignCurrencyMethodContext methodContext = CreateWriteContext(result, beForeignCurrency, MethodCode_Modify);

            result = (BusinessEntityResult<BEForeignCurrency>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                int resultCount = 0;
                // The affected row count comes back through resultCount but is not used here.
                result.Target = DAFactory.Instance.CreateDAForeignCurrency().Update(beForeignCurrency, out resultCount);
            }
            catch (DuplicateKeyConstraintException ex) when (ex.Constraint == DbConstraints.UK_ForeignCurrency_Code)
            {
                return (BusinessEntityResult<BEForeignCurrency>)methodContext.SetConstraintError(GetConstraintUnique(beForeignCurrency));
            }

            methodContext.Unlock();
            SetOpLogSummary(beForeignCurrency);
            return result;
        }

        /// <summary>
        /// 外貨を削除します。
        /// </summary>
        /// <param name="beForeignCurrency">外貨</param>
        /// <returns>削除結果</returns>
        [
        MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Erase, "外貨[@Code @Name]を削除")
        ]
        public BusinessResult Erase(BEForeignCurrency beForeignCurrency)
        {
            BusinessResult result = new BusinessResult();
            // Uses the same write checks as Modify, so the row must exist and must not have been
            // updated since it was read.
            BCForeignCurrencyMethodContext methodContext = CreateWriteContext(result, beForeignCurrency, MethodCode_Erase);

            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                // A delete blocked by a foreign key raises ReferenceConstraintException, which is
                // handled below.
                DAFactory.Instance.CreateDAForeignCurrency().Delete(beForeignCurrency);
            }
            catch (ReferenceConstraintException ex)
            {
                // 外貨を参照する為替レート・外貨残高があれば削除できない
                switch (ex.Constraint)
                {
                    // A reference from an exchange rate entry produces the exchange-rate message.
                    case "FK_ExchangeRateEntry_ForeignCurrencyId":
                        return methodContext.SetConstraintError(new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage(Info, "為替レート", "削除")));
                    // Both journal-side foreign keys map to the same journal reference message.
                    case "FK_JournalDataFCInfo_ForeignCurrencyId":
                    case "FK_DateZanFCInfo_ForeignCurrencyId":
                        return methodContext.SetConstraintError(new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage(Info, "仕訳", "削除")));
                    default:
                        // An unknown constraint name is rethrown with throw; so the original stack
                        // trace is kept.
                        throw;
                }
            }

            methodContext.Unlock();
            // The log uses methodContext.Source, the stored row that Retrieve loads, not the
            // argument, because the argument may carry only the key.
            SetOpLogSummary((BEForeignCurrency)methodContext.Source);
            return result;
        }

        /// <summary>
        /// 外貨を検索します。
        /// </summary>
        /// <param name="beCondition">抽出条件</param>
        /// <returns>検索結果</returns>
        [
        MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode),
        TransactionSupport(TransactionMode.NotSupported)
        ]
        public BusinessEntityResult<List<BEForeignCurrency>> Find(BEForeignCurrencyCondition beCondition)
        {
            BusinessEntityResult<List<BEForeignCurrency>> result = new BusinessEntityResult<List<BEForeignCurrency>>();
            BCForeignCurrencyMethodContext methodContext = new BCForeignCurrencyMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;
            // Only the condition's spec is checked; no lock is taken for a search.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = (BusinessEntityResult<List<BEForeignCurrency>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Reads with forUpdate false, so the selected rows are not locked.
            result.Target = DAFactory.Instance.CreateDAForeignCurrency().Select(beCondition, false);
            return result;
        }

        /// <summary>
        /// 外貨を取得します。
        /// </summary>
        /// <param name="id">外貨ID</param>
        /// <param name="forUpdate">更新モードで取得する場合はtrue</param>
        /// <returns>外貨</returns>
        [
        MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        public BusinessEntityWithLockResult<BEForeignCurrency> Get(int id, bool forUpdate)
        {
            BusinessEntityWithLockResult<BEForeignCurrency> result = new BusinessEntityWithLockResult<BEForeignCurrency>();
            BCForeignCurrencyMethodContext methodContext = new BCForeignCurrencyMethodContext(result);
            methodContext.TargetId = id;
            methodContext.MethodCode = MethodCode_Get;
            // A lock is requested only when the caller asks for update mode.
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            // If no row has this ID, the result gets the "003" not-found error and nothing is read
            // into Target.
            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

            result = (BusinessEntityWithLockResult<BEForeignCurrency>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Source holds the row that Retrieve loaded during the existence check.
            // ExclusiveRecord passes the lock information back to the caller with it.
            result.Target = (BEForeignCurrency)methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            return result;
        }

        /// <summary>
        /// 外貨の件数を取得します。
        /// </summary>
        /// <param name="beCondition">抽出条件</param>
        /// <returns>外貨件数取得結果</returns>
        [
        MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode),
        TransactionSupport(TransactionMode.NotSupported)
        ]
        public BusinessIntResult GetCount(BEForeignCurrencyCondition beCondition)
        {
            BusinessIntResult result = new BusinessIntResult();
            BCForeignCurrencyMethodContext methodContext = new BCForeignCurrencyMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_GetCount;
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // The status of CheckConstraints' return value is tested, but the method returns the
            // result object that was handed to the context constructor.
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            // The count comes straight from the data layer for the same condition.
            result.BusinessValue = DAFactory.Instance.CreateDAForeignCurrency().SelectCount(beCondition);
            return result;
        }

        /// <summary>
        /// 外貨のコードを変更します。
        /// </summary>
        /// <param name="beForeignCurrency">外貨</param>
        /// <returns>変更された外貨を含む結果</returns>
        [
        MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ChangeCode + ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Modify, "外貨[@Code @Name]のコードを変更")
        ]
        public BusinessEntityResult<BEForeignCurrency> ChangeCode(BEForeignCurrency beForeignCurrency)
        {
            BusinessEntityResult<BEForeignCurrency> result = new BusinessEntityResult<BEForeignCurrency>();
            // A code change goes through the same lock, existence and update-date checks as
            // Modify.
            BCForeignCurrencyMethodContext methodContext = CreateWriteContext(result, beForeignCurrency, MethodCode_ChangeCode);

            result = (BusinessEntityResult<BEForeignCurrency>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                int resultCount = 0;
                // A new code that clashes with another currency raises the unique constraint
                // violation caught below.
                result.Target = DAFactory.Instance.CreateDAForeignCurrency().ChangeCode(beForeignCurrency, out resultCount);
            }
            catch (DuplicateKeyConstraintException ex) when (ex.Constraint == DbConstraints.UK_ForeignCurrency_Code)
            {
                return (BusinessEntityResult<BEForeignCurrency>)methodContext.SetConstraintError(GetConstraintUnique(beForeignCurrency));
            }

            methodContext.Unlock();
            SetOpLogSummary(beForeignCurrency);
            return result;
        }

        /// <summary>
        /// 外貨のキャッシュデータ同期を取ります。
        /// </summary>
        /// <returns>処理結果</returns>
        [
        MethodException(ExceptionVerbType.Execute, ErrCode = ErrCode + "120" + ExpErrCode),
        TransactionSupport(TransactionMode.NotSupported)
        ]
        public BusinessIntResult SyncCache()
        {
            // Has no method context, constraints or lock. It returns the value reported by the
            // data layer's SyncCache, with error code "BCFRC120900".
            BusinessIntResult result = new BusinessIntResult();
            result.BusinessValue = DAFactory.Instance.CreateDAForeignCurrency().SyncCache();
            return result;
        }

        #endregion

        #region internal メソッド

        /// <summary>
        /// 外貨を一括登録します。
        /// </summary>
        /// <param name="beComp">会社</param>
        /// <param name="beForeignCurrencyList">外貨リスト</param>
        /// <returns>外貨リストを含む結果</returns>
        [
        MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        BusinessEntityResult<List<BEForeignCurrency>> IBCForeignCurrencyInternal.BatchCreate_Internal(BEComp beComp, List<BEForeignCurrency> beForeignCurrencyList)
        {
            // Delegates to the shared BatchCreate under this method's own code, so its errors are
            // reported as "BCFRC601".
            return BatchCreate(beForeignCurrencyList, MethodCode_BatchCreate);
        }

        /// <summary>
        /// 組織チェック追加における組織情報を修正します。
        /// </summary>
        /// <param name="beForeignCurrencyList">外貨リスト</param>
        /// <returns>外貨リストを含む結果</returns>
        [
        MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateOrgID + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        BusinessEntityResult<List<BEForeignCurrency>> IBCForeignCurrencyInternal.UpdateOrgID_Internal(List<BEForeignCurrency> beForeignCurrencyList)
        {
            BusinessEntityResult<List<BEForeignCurrency>> result = new BusinessEntityResult<List<BEForeignCurrency>>();
            BCForeignCurrencyMethodContext methodContext = new BCForeignCurrencyMethodContext(result);
            methodContext.Targets = beForeignCurrencyList;
            methodContext.MethodCode = MethodCode_UpdateOrgID;
            // Only checks that the collection is not null. No spec check and no locks are applied
            // before the batch update.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEForeignCurrency>());

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            // The result Target is the list returned by BatchUpdateOrgId.
            result.Target = DAFactory.Instance.CreateDAForeignCurrency().BatchUpdateOrgId(beForeignCurrencyList);
            return result;
        }

        /// <summary>
        /// 外貨の年度更新を行います。再更新のときは更新先にないコードの外貨だけを登録します。
        /// </summary>
        /// <param name="beForeignCurrencyList">外貨リスト</param>
        /// <param name="reUpdate">更新再実行フラグ</param>
        /// <param name="beComp">会社</param>
        /// <param name="beHsList">補助リスト</param>
        /// <returns>更新された外貨リストを含む結果</returns>
        [
        MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        BusinessEntityResult<List<BEForeignCurrency>> IBCForeignCurrencyInternal.UpdateAnnual_Internal(List<BEForeignCurrency> beForeignCurrencyList, bool reUpdate, BEComp beComp, List<BEHs> beHsList)
        {
            // Stays empty unless reUpdate is set, so a first run returns only the newly created
            // currencies.
            List<BEForeignCurrency> existing = new List<BEForeignCurrency>();
            // Copies the list so RemoveAll does not change the caller's list; a null list is
            // treated as empty. The entities themselves are shared, so the Id and OrgId changes
            // below reach the caller's objects.
            List<BEForeignCurrency> createList = new List<BEForeignCurrency>(beForeignCurrencyList ?? new List<BEForeignCurrency>());
            if (reUpdate)
            {
                // On a re-run, all currencies already in the target area are loaded with a null
                // condition.
                existing = DAFactory.Instance.CreateDAForeignCurrency().Select(null, false);
                // Drops incoming currencies whose code already exists. For example, with incoming
                // codes A, B and C and existing A, only B and C are created.
                createList.RemoveAll(target => existing.Exists(current => current.Code == target.Code));
            }
            // 移す外貨は元の ID を OrgId に残します。新しい領域への完全取込みでは ID もそのままにします
            // (日次発生データ外貨情報などが同じ ID で参照します)。再取込みでは ID を払い出し直します。
            createList.ForEach(target =>
            {
                // OrgId keeps the source record's ID before any reset.
                target.OrgId = target.Id;
                if (reUpdate)
                {
                    // On a re-run, setting Id to 0 lets the insert assign a fresh ID.
                    target.Id = 0;
                }
            });

            // Reuses the batch insert with its null and spec checks and its mapping of duplicate
            // codes.
            BusinessEntityResult<List<BEForeignCurrency>> result = BatchCreate(createList, MethodCode_UpdateAnnual);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // Target becomes the existing currencies followed by the created ones. In the A, B, C
            // example it is A, then B and C.
            existing.AddRange(result.Target);
            result.Target = existing;
            return result;
        }

        /// <summary>
        /// 外貨に指定された補助にかかわるデータを削除します。
        /// </summary>
        /// <param name="hsID">補助ID</param>
        /// <returns>処理結果</returns>
        [
        MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ClearHsID + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        AccBusinessResult IBCForeignCurrencyInternal.ClearHsID_Internal(int hsID)
        {
            AccBusinessResult result = new AccBusinessResult();
            BCForeignCurrencyMethodContext methodContext = new BCForeignCurrencyMethodContext(result);
            methodContext.MethodCode = MethodCode_ClearHsID;
            // All locks are taken before the bulk clear, because the change touches many rows
            // rather than one.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            result = (AccBusinessResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                // On a lock failure the context's ExclusiveLockUser is copied to the result, so
                // the caller can see who holds the lock.
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }

            // Clears the given Hs ID across the foreign currency data; the lock is released only
            // after this step.
            DAFactory.Instance.CreateDAForeignCurrency().BatchClearHsID(hsID);
            methodContext.Unlock();
            return result;
        }

        #endregion

        #region private メソッド

        /// <summary>
        /// 更新系のメソッドコンテキストを作成します（ロック・存在・更新日時の制約つき）。
        /// </summary>
        private static BCForeignCurrencyMethodContext CreateWriteContext(BusinessResult result, BEForeignCurrency target, string methodCode)
        {
            // Shared by Modify, Erase and ChangeCode. The constraints are added in this order:
            // null, spec, row lock, existence ("003") and update date ("004").
            BCForeignCurrencyMethodContext methodContext = new BCForeignCurrencyMethodContext(result);
            methodContext.Target = target;
            methodContext.MethodCode = methodCode;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));
            return methodContext;
        }

        /// <summary>
        /// 外貨リストを一括登録します。
        /// </summary>
        private static BusinessEntityResult<List<BEForeignCurrency>> BatchCreate(List<BEForeignCurrency> beForeignCurrencyList, string methodCode)
        {
            BusinessEntityResult<List<BEForeignCurrency>> result = new BusinessEntityResult<List<BEForeignCurrency>>();
            BCForeignCurrencyMethodContext methodContext = new BCForeignCurrencyMethodContext(result);
            methodContext.Targets = beForeignCurrencyList;
            methodContext.MethodCode = methodCode;
            // Only null and spec checks are applied to the collection; no locks are taken for
            // batch inserts.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEForeignCurrency>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEForeignCurrency>());

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                // BatchInsert returns the inserted list, which becomes the result Target.
                result.Target = DAFactory.Instance.CreateDAForeignCurrency().BatchInsert(beForeignCurrencyList);
            }
            catch (DuplicateKeyConstraintException ex) when (ex.Constraint == DbConstraints.UK_ForeignCurrency_Code)
            {
                // Passes null because no single offending entity is known, which selects the
                // batch-creation form of the message.
                return (BusinessEntityResult<List<BEForeignCurrency>>)methodContext.SetConstraintError(GetConstraintUnique(null));
            }
            return result;
        }

        /// <summary>
        /// コードの一意制約違反の制約エラーを作成します。
        /// </summary>
        private static ConstraintUnique GetConstraintUnique(BEForeignCurrency target)
        {
            // A null target gives the batch message; otherwise the message names the given
            // currency. Both use constraint code "009".
            return new ConstraintUnique("009", target == null
                ? ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成")
                : ErrorMessageConstraint.GetUniqueCodeMessage1(Info, target));
        }

        /// <summary>
        /// 操作ログの置換文字列を設定します。
        /// </summary>
        private static void SetOpLogSummary(BEForeignCurrency target)
        {
            // The BPContext comes from the call context. Its "@Code" and "@Name" keys match the
            // placeholders in the OperationLogEntry attribute texts.
            BPContext context = CallContextAccessor.GetBPContext();
            context.SetOpLogSummary("@Code", target.Code);
            context.SetOpLogSummary("@Name", target.Name);
        }

        #endregion
    }
}
