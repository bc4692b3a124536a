using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Services;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 領域ユーザーのビジネスコンポーネント
    /// </summary>
    [ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    [OperationLogContext]
    public sealed class BCAreaUser : ContextBoundObject, IBCAreaUser, IBCAreaUserInternal, IBCAppAreaUserPlugin, IBCAppAreaUserMissingPlugin, IBCAppAreaUserCopyPlugin
    {
        #region 基本コード

        /// <summary>
        /// Info is the entity name placed into the error messages built by ErrorMessageConstraint,
        /// and ErrCode is the class-level code given to ExceptionContext.
        /// </summary>
        internal const string Info = "領域ユーザー";
        internal const string ErrCode = "BCARU";
        /// <summary>
        /// ExpErrCode is appended to a method code to form the code given to each MethodException
        /// attribute; for example, MethodCode_Create followed by ExpErrCode gives "BCARU010900".
        /// </summary>
        internal const string ExpErrCode = "900";
        /// <summary>
        /// Each MethodCode_* value is also stored in methodContext.MethodCode by its method, so
        /// constraint errors raised inside that method carry the same code.
        /// </summary>
        internal const string MethodCode_Create = "BCARU010";
        internal const string MethodCode_UnSafeCreate = "BCARU010";
        internal const string MethodCode_Modify = "BCARU020";
        internal const string MethodCode_Erase = "BCARU030";
        internal const string MethodCode_Find = "BCARU050";
        internal const string MethodCode_FindPrevious = "BCARU058";
        internal const string MethodCode_Get = "BCARU060";
        internal const string MethodCode_GetCount = "BCARU070";
        internal const string MethodCode_GetMasterLock = "BCARU301";
        private const string MethodCode_ReleaseMaster = "BCARU700";
        private const string MethodCode_ModyfyReserveAnnounce = "BCARU503";
        internal const string MethodCode_IsAreaUser = "BCARU921";
        private const string MethodCode_SyncCache = "BCARU120";

        /// <summary>
        /// These two codes belong to the internal import entry points, UpdateAnnual_Internal and
        /// CreateCombinationArea_Internal.
        /// </summary>
        internal const string MethodCode_UpdateAnnual = "BCARU951";
        internal const string MethodCode_CreateCombinationArea = "BCARU952";

        private const string MethodCode_OnMissingAreaUserErasing = "BCARU990";
        private const string MethodCode_OnAreaUsersCopying = "BCARU990";

        #endregion 基本コード
        #region I/F 実装

        #region 作成（登録）

        /// <summary>
        /// 領域ユーザーを作成する。
        /// </summary>
        /// <param name="beAreaUser"></param>
        /// <returns></returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        [OperationLogEntry(OperationLogType.Modify, "領域ユーザー[@Id @Name]を作成")]
        public BusinessEntityResult<BEAreaUser> Create(BEAreaUser beAreaUser)
        {
            // CreateCore is called with no stored source and no system user, so the constraints
            // load them as needed. With the common check on and unSafeCreate off, the full
            // constraint list runs and the common record goes through the component's public
            // Create. With registerAccAreaUser on, CreateCore also writes the accounting row for
            // the new Id.
            BusinessEntityResult<BEAreaUser> result = CreateCore(beAreaUser,
                null, // beSource
                null, // システムユーザー 
                true, // 基本システムユーザーの共通制約をチェックする 
                false, // 安全 
                true
                );

            // The @Id and @Name placeholders in the OperationLogEntry text are filled from the
            // caller's entity, and this happens whether CreateCore succeeded or returned an error.
            BPContext context = CallContextAccessor.GetBPContext();
            context.SetOpLogSummary("@Id", beAreaUser.UserId);
            context.SetOpLogSummary("@Name", beAreaUser.NameCache);

            return result;
        }

        #endregion 作成（登録）

        /// <summary>
        /// 無条件で領域ユーザーを作成する
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UnSafeCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<BEAreaUser>> IBCAreaUserInternal.UnSafeCreate_Internal(List<BEAreaUser> beAreaUserList)
        {
            // Creates many users in one call. Each user gets only the reduced unsafe constraint
            // list inside CreateCore, and all accounting rows are written together by a single
            // BatchInsert at the end.
            BusinessEntityResult<List<BEAreaUser>> result = new BusinessEntityResult<List<BEAreaUser>>();
            BCAreaUserMethodContext methodContext = new BCAreaUserMethodContext(result);
            methodContext.Targets = beAreaUserList;
            methodContext.MethodCode = MethodCode_UnSafeCreate;

            // Only a non-null list is required here; any error is written into result through
            // methodContext, so the method returns result rather than the status object.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEAreaUser>());
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            List<BEAccAreaUser> insertAccAreaUserList = new List<BEAccAreaUser>();
            // The department and account dictionaries are loaded once and passed into every
            // CreateCore call below through its buDic and kmkDic parameters, instead of each call
            // loading its own.
            if (!methodContext.RetrieveBuDictionary())
            {
                // The inner error code is cut after its first eight characters and re-raised on
                // this result, and the inner result is attached so the original error stays
                // visible to the caller.
                result.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(8), methodContext.BusinessResult.ErrorMessage);
                result.InnerResult = methodContext.BusinessResult;
                return result;
            }
            if (!methodContext.RetrieveKmkDictionary())
            {
                result.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(8), methodContext.BusinessResult.ErrorMessage);
                result.InnerResult = methodContext.BusinessResult;
                return result;
            }

            // Exists stops at the first user whose CreateCore returns an error and records that
            // error on this method's context. Users processed before it have already passed
            // through CreateCore, which in unsafe mode calls Create_Internal for the common
            // record.
            if (beAreaUserList.Exists(beAreaUser =>
            {
                // The flags are: no source, no system user, no common check, unsafe create, and no
                // accounting write. In unsafe mode CreateCore sets Id to 0 before Create_Internal
                // and runs AdjustMasterData on the entity.
                BusinessEntityResult<BEAreaUser> createResult =
                    CreateCore(beAreaUser, null, null, false, true, false, methodContext.BuDic, methodContext.KmkDic);
                if (createResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(
                        createResult.ErrorCode.Substring(8),
                        createResult.ErrorMessage);
                    return true;
                }
                // With registerAccAreaUser false, createResult.Target is the caller's entity
                // itself, so its accounting part is taken with whatever Id Create_Internal left on
                // it.
                insertAccAreaUserList.Add(createResult.Target.CreateBEAccAreaUser());
                return false;
            }))
            {
                // The failing user's error has already been written into result by
                // SetConstraintError inside the lambda.
                return result;
            }

            try
            {
                // Every collected accounting row is written in one batch, so database constraint
                // violations surface here rather than per user.
                DAFactory.Instance.CreateDAAccAreaUser().BatchInsert(insertAccAreaUserList);
            }
            catch (DuplicateKeyConstraintException ue)
            {
                // Known database constraint names are turned into business errors; any other
                // duplicate key is rethrown unchanged for the exception context attributes to
                // handle.
                ConstraintUnique constraintUnique = null;
                switch (ue.Constraint)
                {
                    // A duplicate primary key on the accounting table and a duplicate master lock
                    // key both become error "010", differing only in the entity named in the
                    // message.
                    case DbConstraints.PK_AccAreaUser:
                        constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2(Info));
                        break;
                    case DbConstraints.UK_MasterLock_AreaUserId_LockKmkId_LockBuId:
                        constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("マスターロック"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintUnique);
            }
            catch (ReferenceConstraintException rce)
            {
                // Foreign key failures become error "007". The message names the missing master:
                // the user's department, or the account or department referenced by a master lock.
                ConstraintReferenceTo constraintReferenceTo = null;
                switch (rce.Constraint)
                {
                    case DbConstraints.FK_AccAreaUser_BuId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "所属部門"));
                        break;
                    case DbConstraints.FK_MasterLock_LockKmkId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1("マスターロック", "勘定科目"));
                        break;
                    case DbConstraints.FK_MasterLock_LockBuId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1("マスターロック", "部門"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintReferenceTo);
            }

            // Find(null) returns every area user in the area, not only the ones created by this
            // call.
            BusinessEntityResult<List<BEAreaUser>> findResult = Find(null);
            result.Target = findResult.Target;
            return result;
        }

        #region 修正（更新）

        /// <summary>
        /// 領域ユーザーを修正する。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        [OperationLogEntry(OperationLogType.Modify, "領域ユーザー[@Id @Name]を修正")]
        public BusinessEntityResult<BEAreaUser> Modify(BEAreaUser beAreaUser)
        {
            // allCheck true adds the lock, existence, update-time and system-user constraints and
            // runs AdjustMasterData. checkCommonConstraint true sends the common update through
            // the component's public Modify.
            return ModifyCore(beAreaUser, true, true, null, null);
        }


        #endregion 修正（更新）
        #region 削除

        /// <summary>
        /// 領域ユーザーを削除する。
        /// </summary>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        [OperationLogEntry(OperationLogType.Erase, "領域ユーザー[@Id @Name]を削除")]
        public BusinessResult Erase(BEAreaUser beAreaUser)
        {
            // Erase does not delete rows. After its checks it clears the user's reserve, reserve
            // account/sub-account and list-condition data, then marks the user Disabled through
            // the common component.
            BusinessResult result = new BusinessResult();

            BCAreaUserMethodContext methodContext = new BCAreaUserMethodContext(result);
            methodContext.Target = beAreaUser;
            methodContext.MethodCode = MethodCode_Erase;

            // Order matters here: ConstraintExist loads the stored record into Source, and the
            // later ConstraintUpdate and ConstraintEraseAdminSysUser read it. ConstraintBeginLock
            // comes before both, so the lock is in place when they run.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // The "003" message is built from the caller's entity when the list is assembled,
            // before ExceptionConstraintNotNull has run.
            methodContext.Constraints.Add(new ConstraintExist(true, "003",
                                                              ErrorMessageConstraint.GetNotExistMessage3_AreaUser(
                                                                  Info, beAreaUser)));
            methodContext.Constraints.Add(new ConstraintUpdate("004",
                                         ErrorMessageConstraint.GetUpdateMessage3_AreaUser(Info, beAreaUser)));
            // ConstraintEraseAdminSysUser records error "509" when the linked system user is an
            // administrator, so administrators cannot be erased here.
            methodContext.Constraints.Add(new ConstraintEraseAdminSysUser());
            // 一覧条件の同期処理をロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("ListCondition");
            // 予約伝票の同期処理をロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Reserve");
            // 予約科目・補助の同期処理をロック
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("ReserveKmkHojo");

            // The three named sync-process locks taken just above match the three per-user data
            // sets cleared below, and they are taken before the constraints are checked.
            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Source is the stored record loaded by ConstraintExist. The steps below read its Id
            // and cached fields rather than trusting the caller's copy.
            BEAreaUser source = methodContext.Source as BEAreaUser;

            #region 削除チェック
            // 予約伝票の削除チェック
            AccBusinessResult reserveResult = BCFactory.Instance.CreateBCReserveInternal().EraseReserveUser_Internal(source.Id);
            // Each of the three erase calls reports an error when another user holds the data. The
            // message names that holder through ExclusiveLockUser, and the call's result is
            // attached as InnerResult.
            if (reserveResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(
                    "002",
                    ErrorMessageConstraint.GetLockMessage4(
                        "予約伝票",
                        BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(reserveResult.ExclusiveLockUser),
                        Info,
                        "削除"));
                result.InnerResult = reserveResult;
                return result;
            }
            // 予約科目・補助情報一時テーブルの削除チェック
            AccBusinessResult reserveKmkHojoResult = BCFactory.Instance.CreateBCReserveKmkHojoInternal().EraseUser_Internal(beAreaUser.Id);
            if (reserveKmkHojoResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(
                    "002",
                    ErrorMessageConstraint.GetLockMessage4(
                        "予約科目・補助",
                        BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(reserveKmkHojoResult.ExclusiveLockUser),
                        Info,
                        "削除"));
                result.InnerResult = reserveKmkHojoResult;
                return result;
            }
            // 一覧条件一時テーブルの削除チェック
            AccBusinessResult listResult = BCFactory.Instance.CreateBCListConditionInternal().EraseUser_Internal(beAreaUser.Id);
            if (listResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(
                    "002",
                    ErrorMessageConstraint.GetLockMessage4(
                        "一覧表出力パターン",
                        BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(listResult.ExclusiveLockUser),
                        Info,
                        "削除"));
                result.InnerResult = listResult;
                return result;
            }
            #endregion 削除チェック

            #region 処理に備えてコピー
            // The stored values are copied onto the caller's entity, so Disable and the operation
            // log see the real rights, names and restriction dates, not whatever the caller sent.
            beAreaUser.AlterRight = source.AlterRight;
            beAreaUser.AppCertifyCache = source.AppCertifyCache;
            beAreaUser.AppUserLevelCache = source.AppUserLevelCache;
            beAreaUser.ApprovalRight = source.ApprovalRight;
            beAreaUser.UserId = source.UserId;
            beAreaUser.JournalLockRight = source.JournalLockRight;
            beAreaUser.NameCache = source.NameCache;
            beAreaUser.ProgramLevel = source.ProgramLevel;
            beAreaUser.ShortNameCache = source.ShortNameCache;
            beAreaUser.JournalRestrictionStartDate = source.JournalRestrictionStartDate;
            beAreaUser.JournalRestrictionEndDate = source.JournalRestrictionEndDate;
            #endregion 処理に備えてコピー

            #region 領域ユーザー削除
            // The status change is the only modification the caller's entity gets beyond the
            // copies above; Disable receives it as the full user.
            beAreaUser.Status = AreaUserStatus.Disabled;
            BusinessResult commonResult = BCCommonFactory.Instance.CreateBCCommonAreaUser().Disable(beAreaUser);
            if (commonResult.Status == BusinessStatus.Error)
            {
                // Substring(8, 3) keeps three characters from the ninth position of the inner
                // code, the same width as the local codes such as "003".
                methodContext.SetConstraintError(commonResult.ErrorCode.Substring(8, 3), commonResult.ErrorMessage);
                result.InnerResult = commonResult;
                return result;
            }
            #endregion 領域ユーザー削除

            // Unlock releases the lock taken by ConstraintBeginLock once the user is disabled.
            methodContext.Unlock();

            // Both log placeholders come from the stored record, because the caller's entity may
            // not carry the user ID and name.
            BPContext context = CallContextAccessor.GetBPContext();
            context.SetOpLogSummary("@Id", source.UserId);
            context.SetOpLogSummary("@Name", source.NameCache);

            return result;
        }

        #endregion 削除
        #region 検索

        /// <summary>
        /// 条件に合致する領域ユーザーリストを取得する。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEAreaUser>> Find(BEAreaUserCondition beCondition)
        {
            // AccLog.Lap marks timing checkpoints through the method; it has no effect on the
            // result.
            AccLog.Lap("BCAreaUser.Find() 開始");
            BusinessEntityResult<List<BEAreaUser>> result = new BusinessEntityResult<List<BEAreaUser>>();

            BCAreaUserMethodContext methodContext = new BCAreaUserMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;

            //条件チェック
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // Only the condition's own spec is checked, so a null condition is valid and returns
            // every area user.
            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            #region 検索

            AccLog.Lap("BCAreaUser.Find() 制約チェック終了");


            //条件を組み立てる
            BECommonAreaUserCondition commonCondition = new BECommonAreaUserCondition();
            // Two conditions are built: one for the common component and one for the accounting
            // data access. The accounting one carries only ByCache, so it returns every accounting
            // row.
            BEAccAreaUserCondition accCondition = new BEAccAreaUserCondition();
            if (beCondition != null)
            {
                // Id is filtered only for Equal and In, and the other fields only for Equal; any
                // other operator leaves that field unfiltered. For example, IdOperator In with
                // IdCollection {3, 5} sets only IdList.
                if (beCondition.IdOperator == WhereQueryOperator.Equal)
                {
                    commonCondition.Id = beCondition.Id;
                }
                else if (beCondition.IdOperator == WhereQueryOperator.In)
                {
                    commonCondition.IdList = beCondition.IdCollection;
                }
                if (beCondition.UserIdOperator == WhereQueryOperator.Equal)
                {
                    commonCondition.UserId = beCondition.UserId;
                }
                if (beCondition.AppCertifyOperator == WhereQueryOperator.Equal)
                {
                    commonCondition.AppCertify = beCondition.AppCertify;
                }
                if (beCondition.StatusOperator == WhereQueryOperator.Equal)
                {
                    commonCondition.Status = beCondition.Status;
                }
                // AccountUseRequired and ByCache go to the common query as given; the accounting
                // query gets only ByCache.
                commonCondition.AccountUseRequired = beCondition.AccountUseRequired;
                commonCondition.ByCache = beCondition.ByCache;
                accCondition.ByCache = (beCondition != null) && beCondition.ByCache;
            }

            AccLog.Lap("BCAreaUser.Find() BCCommonAreaUser().Find");
            BusinessEntityResult<List<BECommonAreaUser>> commonResult =
                BCCommonFactory.Instance.CreateBCCommonAreaUser().Find(commonCondition);

            AccLog.Lap("BCAreaUser.Find() SelectWrapper");
            // All accounting rows are fetched once and matched in memory below.
            List<BEAccAreaUser> accFindResult = DAFactory.Instance.CreateDAAccAreaUser().SelectWrapper(accCondition);


            AccLog.Lap("BCAreaUser.Find() ループ処理");
            result.Target = new List<BEAreaUser>();
            // This is an inner join on Id that keeps the common query's order. A common user
            // without an accounting row is dropped; for example, common Ids [1, 2, 3] with
            // accounting Ids [1, 3] give [1, 3].
            commonResult.Target.ForEach(
                 common =>
                 {
                     // List.Find scans the whole accounting list for each common user, so the join
                     // costs common count times accounting count comparisons.
                     BEAccAreaUser acc = accFindResult.Find(target => (target.Id == common.Id));
                     if (acc == null)
                     {
                         return;
                     }

                     result.Target.Add(BEAreaUser.CreateBEAreaUser(common, acc));
                 }
            );
            #endregion 検索

            AccLog.Lap("BCAreaUser.Find() 終了");
            return result;
        }

        /// <summary>
        /// 条件に合致する領域ユーザーリストを取得する。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_FindPrevious + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEAreaUser>> FindPrevious(BEAreaUserCondition beCondition)
        {
            BusinessEntityResult<List<BEAreaUser>> result = new BusinessEntityResult<List<BEAreaUser>>();

            BCAreaUserMethodContext methodContext = new BCAreaUserMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindPrevious;

            //条件チェック
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            // This constraint loads Comp through RetrieveComp and throws when PreviousAreaName is
            // empty, so the database switch below always has a name.
            methodContext.Constraints.Add(new ExceptionConstraintAreaUserPreviousArea());
            methodContext.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None));

            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            #region 検索

            //条件を組み立てる
            BECommonAreaUserCondition commonCondition = new BECommonAreaUserCondition();
            BEAccAreaUserCondition accCondition = new BEAccAreaUserCondition();
            if (beCondition != null)
            {
                if (beCondition.IdOperator == WhereQueryOperator.Equal)
                {
                    commonCondition.Id = beCondition.Id;
                }
                else if (beCondition.IdOperator == WhereQueryOperator.In)
                {
                    commonCondition.IdList = beCondition.IdCollection;
                }
                if (beCondition.UserIdOperator == WhereQueryOperator.Equal)
                {
                    commonCondition.UserId = beCondition.UserId;
                }
                if (beCondition.AppCertifyOperator == WhereQueryOperator.Equal)
                {
                    commonCondition.AppCertify = beCondition.AppCertify;
                }
                if (beCondition.StatusOperator == WhereQueryOperator.Equal)
                {
                    commonCondition.Status = beCondition.Status;
                }
                commonCondition.AccountUseRequired = beCondition.AccountUseRequired;
                commonCondition.ByCache = beCondition.ByCache;
                accCondition.ByCache = (beCondition != null) && beCondition.ByCache;
            }

            // Both queries must run against the previous year's area, so the session is opened and
            // switched before them and closed in finally, even when a query throws.
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenSession();
            // PreviousAreaName comes from methodContext.Comp, which
            // ExceptionConstraintAreaUserPreviousArea loaded during CheckConstraints.
            context.ChangeDatabase(methodContext.Comp.PreviousAreaName);

            BusinessEntityResult<List<BECommonAreaUser>> commonResult;
            List<BEAccAreaUser> accFindResult;
            try
            {
                // 領域データベースに接続中、結果の返却を行わない
                commonResult = BCCommonFactory.Instance.CreateBCCommonAreaUser().Find(commonCondition);
                // This accounting query also runs in the previous area, so the rows it returns
                // join with the common users fetched from the same area.
                accFindResult = DAFactory.Instance.CreateDAAccAreaUser().SelectWrapper(accCondition);
            }
            finally
            {
                context.CloseSession();
            }

            // The join is done only after CloseSession, in line with the rule above that no result
            // is built while connected to the other area.
            result.Target = new List<BEAreaUser>();
            commonResult.Target.ForEach(
                 common =>
                 {
                     BEAccAreaUser acc = accFindResult.Find(target => (target.Id == common.Id));
                     if (acc == null)
                     {
                         return;
                     }

                     result.Target.Add(BEAreaUser.CreateBEAreaUser(common, acc));
                 }
            );

            #endregion 検索

            return result;
        }

        #endregion 検索
        #region 取得

        /// <summary>
        /// 領域ユーザーを取得する。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityWithLockResult<BEAreaUser> Get(int uniqueId, bool forUpdate)
        {
            BusinessEntityWithLockResult<BEAreaUser> result = new BusinessEntityWithLockResult<BEAreaUser>();

            BCAreaUserMethodContext methodContext = new BCAreaUserMethodContext(result);

            methodContext.TargetId = uniqueId;
            methodContext.MethodCode = MethodCode_Get;

            // forUpdate adds ConstraintBeginLock, so the ExclusiveRecord returned below can later
            // be passed back for an update check.
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            // ConstraintExist loads the record into Source or records error "003" with a generic
            // not-found message.
            methodContext.Constraints.Add(new ConstraintExist(false, "003",
                                                              ErrorMessageConstraint.GetNotExistMessage1(Info)));
            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The returned entity is the Source loaded by ConstraintExist, a combined common and
            // accounting user.
            result.Target = (BEAreaUser)methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }

        /// <summary>
        /// 条件に合致する領域ユーザーの件数を取得する。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetCount(BEAreaUserCondition beCondition)
        {
            BusinessIntResult result = new BusinessIntResult();

            BCAreaUserMethodContext methodContext = new BCAreaUserMethodContext(result);

            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_GetCount;

            //条件チェック
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // CheckConstraints returns the result object the context was built with, so the cast
            // back to BusinessIntResult holds.
            result = (BusinessIntResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            #region 件数を求める

            //条件を組み立てる
            BECommonAreaUserCondition commonCondition = new BECommonAreaUserCondition();
            // Unlike Find, an In operator on Id is ignored and AccountUseRequired is not passed.
            // The count comes from the common component alone, so users without an accounting row
            // are counted even though Find drops them.
            if (beCondition != null)
            {
                if (beCondition.IdOperator == WhereQueryOperator.Equal)
                {
                    commonCondition.Id = beCondition.Id;
                }
                if (beCondition.UserIdOperator == WhereQueryOperator.Equal)
                {
                    commonCondition.UserId = beCondition.UserId;
                }
                if (beCondition.AppCertifyOperator == WhereQueryOperator.Equal)
                {
                    commonCondition.AppCertify = beCondition.AppCertify;
                }
                if (beCondition.StatusOperator == WhereQueryOperator.Equal)
                {
                    commonCondition.Status = beCondition.Status;
                }
                commonCondition.ByCache = beCondition.ByCache;
            }

            // Only the count value is taken; the status of the common GetCount result is not
            // copied onto this result.
            result.BusinessValue = BCCommonFactory.Instance.CreateBCCommonAreaUser().GetCount(commonCondition).BusinessValue;

            #endregion 件数を求める

            return result;
        }
        #endregion 取得
        #region 連携処理
        /// <summary>
        /// ログオンユーザーの領域ユーザーが持つマスターロック情報を取得する。
        /// マスターロックの登録は、管理者のみ可能
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_GetMasterLock + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<BEMasterLock>> IBCAreaUserInternal.GetMasterLock_Internal(MasterLockItemType type)
        {
            BusinessEntityResult<List<BEMasterLock>> result = new BusinessEntityResult<List<BEMasterLock>>();

            // Locks are read for the logged-on user only. The false flag is passed to
            // SelectMasterLock as is. A logged-on user who is not an area user of the current
            // area (a new area of the year-end update before its area users are copied) has no
            // locks.
            BECommonAreaUser commonAreaUser = BCCommonFactory.Instance.CreateBCCommonAreaUser().GetLogOnUser_Internal();

            // The last argument false is passed to SelectMasterLock unchanged.
            result.Target = commonAreaUser == null ? new List<BEMasterLock>() : DAFactory.Instance.CreateDAAccAreaUser().SelectMasterLock(type, commonAreaUser.Id, false);
            return result;
        }

        /// <summary>
        /// DESよりDESが持つマスターロック情報を削除する。
        /// </summary>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_ReleaseMaster + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessResult IBCAreaUserInternal.ReleaseMaster_Internal(int lockKmkId, int lockBuId)
        {
            // At most one of the two IDs may be non-zero; both zero is accepted. For example, (5,
            // 0) proceeds, while (5, 7) throws before anything is deleted.
            if (lockKmkId != 0 && lockBuId != 0)
            {
                throw new TormetoArgumentException("どちらか片方のパラメータは必ず 0 を指定してください。");
            }

            var result = new BusinessResult();
            var methodContext = new BCAreaUserMethodContext(result);
            methodContext.MethodCode = MethodCode_ReleaseMaster;

            DAAccAreaUser def = DAFactory.Instance.CreateDAAccAreaUser();
            // The lock rows for the given account or department are deleted without naming an area
            // user.
            def.DeleteMasterLock(lockKmkId, lockBuId);

            // A released department may still be the home department of some users, so after
            // deleting its locks those references are passed to BatchUpdateBuId together with the
            // common department's Id.
            if (lockBuId > 0)
            {
                // 共通部門を取得
                if (!methodContext.RetrieveCommonBu())
                {
                    // By this point the lock rows are already deleted. The error that
                    // RetrieveCommonBu reported through the context is returned.
                    return result;
                }

                // The arguments are the released department Id and the common department Id that
                // replaces it.
                def.BatchUpdateBuId(lockBuId, methodContext.CommonBu.Id);
            }

            return result;
        }

        /// <summary>
        /// 領域ユーザーの予約自動登録のお知らせの表示を修正する。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModyfyReserveAnnounce + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<BEAreaUser> ModyfyReserveAnnounce(BEAreaUser beAreaUser)
        {
            BusinessEntityResult<BEAreaUser> result = new BusinessEntityResult<BEAreaUser>();

            BCAreaUserMethodContext methodContext = new BCAreaUserMethodContext(result);
            methodContext.Target = beAreaUser;
            methodContext.MethodCode = MethodCode_ModyfyReserveAnnounce;

            //制約チェック
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());

            // The update path mirrors Modify: lock the record, require that it exists ("003"), and
            // require that it has not changed since read ("004").
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003",
                                                              ErrorMessageConstraint.GetNotExistMessage3_AreaUser(
                                                                  Info, beAreaUser)));
            methodContext.Constraints.Add(new ConstraintUpdate("004",
                                         ErrorMessageConstraint.GetUpdateMessage3_AreaUser(Info, beAreaUser)));

            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            //データのコピー
            BEAreaUser source = methodContext.Source as BEAreaUser;

            // Every field copied here is overwritten from the stored record, so the caller's
            // values for them are ignored; ReserveAnnounce is not among them and is taken from the
            // caller.
            beAreaUser.Id = source.Id;
            beAreaUser.UserId = source.UserId;
            beAreaUser.NameCache = source.NameCache;
            beAreaUser.ShortNameCache = source.ShortNameCache;
            beAreaUser.AppCertifyCache = source.AppCertifyCache;
            beAreaUser.AppUserLevelCache = source.AppUserLevelCache;
            beAreaUser.ProgramLevel = source.ProgramLevel;
            beAreaUser.Status = source.Status;
            beAreaUser.BuId = source.BuId;
            beAreaUser.AlterRight = source.AlterRight;
            beAreaUser.ApprovalRight = source.ApprovalRight;
            beAreaUser.JournalLockRight = source.JournalLockRight;
            beAreaUser.JournalRestrictionStartDate = source.JournalRestrictionStartDate;
            beAreaUser.JournalRestrictionEndDate = source.JournalRestrictionEndDate;

            BPContext context = CallContextAccessor.GetBPContext();

            // The common record is rewritten in the current database with the stored values copied
            // above, so nothing in it changes except what Modify_Internal derives from them.
            BCCommonFactory.Instance.CreateBCCommonAreaUser().Modify_Internal(context.DatabaseName, beAreaUser);

            int updateCount = 0;
            // Update writes the accounting row with the caller's ReserveAnnounce and the other
            // stored fields.
            DAFactory.Instance.CreateDAAccAreaUser().Update(beAreaUser.CreateBEAccAreaUser(), out updateCount);

            methodContext.Unlock();

            result.Target = beAreaUser;
            return result;
        }

        /// <summary>
        /// ログオンユーザーが指定したデータ領域の有効な領域ユーザーかチェックする
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_IsAreaUser + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<BEAreaUser> IsAreaUser(string areaName)
        {
            // 戻り値
            BusinessEntityResult<BEAreaUser> result = new BusinessEntityResult<BEAreaUser>();
            BCAreaUserMethodContext methodContext = new BCAreaUserMethodContext(result);

            methodContext.MethodCode = MethodCode_IsAreaUser;
            // The named area must exist before the session is switched to it; otherwise result is
            // returned with the constraint error.
            methodContext.Constraints.Add(new ConstraintExistDataArea(areaName));

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            BPContext context = CallContextAccessor.GetBPContext();
            // The logon user ID is read before the database switch, from the context the caller is
            // running in.
            string logonUserId = context.LogOnUserId;

            // 指定したデータ領域に接続
            context.OpenSession();
            // The session is switched to the named area, so Retrieve below reads that area's
            // users.
            context.ChangeDatabase(areaName);

            // Retrieve is called here with a user ID string, not a numeric Id, and loads Source in
            // the other area.
            if (methodContext.Retrieve(logonUserId, false))
            {
                // ロックを行っていないので挙動に注意
                BEAreaUser areaUser = (BEAreaUser)methodContext.Source;
                // Only an Available user is returned. A missing or disabled user leaves Target
                // null with no error status, so callers must test Target.
                if (areaUser.Status == AreaUserStatus.Available)
                {
                    result.Target = areaUser;
                }
            }

            context.CloseSession();

            return result;
        }
        #endregion

        #region (internal)領域ユーザーキャッシュ同期I/F
        /// <summary>
        /// アプリケーション(業務領域ユーザー)の最新データ情報(キャッシュ情報）に同期させます。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_SyncCache + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult SyncCache()
        {
            // This method runs outside transactions (TransactionMode.NotSupported), and the two
            // synchronizations are not tied together.
            BusinessIntResult result = new BusinessIntResult();

            // 領域ユーザー
            BusinessResult rUserSync = BCCommonFactory.Instance.CreateBCCommonAreaUser().SyncCache();
            // The common cache is synced first; if it fails, its error is copied and the
            // accounting sync is skipped.
            if (rUserSync.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(rUserSync.ErrorCode, rUserSync.ErrorMessage);
                result.InnerResult = rUserSync;
                return result;
            }
            // 会計系領域ユーザー
            int count = DAFactory.Instance.CreateDAAccAreaUser().SyncCache();
            result.BusinessValue = count;

            return result;
        }
        #endregion

        #region (internal)定期作業資料のインポート
        /// <summary>
        /// 定期作業資料(管理会計)のインポート 領域ユーザー一括登録・更新
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<BEAreaUser>> IBCAreaUserInternal.UpdateAnnual_Internal(List<BEAreaUser> beAreaUserList, bool reUpdate, List<BEBu> beBuList, List<BEKmk> beKmkList)
        {
            // Imports area users from regular-work material. Each row is matched by user ID
            // against the users already in the area, then either created, re-updated or skipped,
            // with the accounting rows written in batches at the end.
            BusinessEntityResult<List<BEAreaUser>> result = new BusinessEntityResult<List<BEAreaUser>>();
            BCAreaUserMethodContext methodContext = new BCAreaUserMethodContext(result);
            methodContext.Targets = beAreaUserList;
            methodContext.MethodCode = MethodCode_UpdateAnnual;

            // Only a non-null list is required; the rows get their per-user constraints inside
            // CreateCore and ModifyCore.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEAreaUser>());
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            // 領域ユーザーの情報
            BPContext context = CallContextAccessor.GetBPContext();

            // ログオンユーザーのデータベース照合順序
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName).BusinessValue;

            // 実行データベース内にある全領域ユーザーの情報
            List<BECommonAreaUser> commonAreaUserList = BCCommonFactory.Instance.CreateBCCommonAreaUser().Find(new BECommonAreaUserCondition()).Target;

            // 実行データベース内にある全領域ユーザーの情報
            DAAccAreaUser daAccAreaUser = DAFactory.Instance.CreateDAAccAreaUser();
            // The collation, common department and original-Id dictionaries built here are shared
            // by every row of the loop below.
            List<BEAccAreaUser> accAreaUserList = daAccAreaUser.Select(null);

            // 共通部門
            var commonBu = beBuList.Find(target => !target.Deletable);

            // 部門IDで検索できる辞書
            var orgIdKeyBuDic = BCAreaUserMethodContext.CreateOrgIdKeyBuDictionary(beBuList);

            // 勘定科目IDで検索できる辞書
            var orgIdKeyKmkDic = BCAreaUserMethodContext.CreateOrgIdKeyKmkDictionary(beKmkList);

            // User IDs are compared with the current database's collation, so matching here
            // follows the database's own comparison. ToDictionary throws when two common users
            // share a user ID under that comparer.
            Dictionary<string, BECommonAreaUser> areaUserDictionary = commonAreaUserList.ToDictionary(
                target => target.UserId, 
                StringTool.CreateEqualityComparer(collationType));

            // Existing accounting rows are keyed by Id to decide between insert and update for
            // newly created common users.
            Dictionary<int, BEAccAreaUser> accAreaUserDictionary = accAreaUserList.ToDictionary(
                target => target.Id);

            // buDic and kmkDic are keyed by the current area's IDs and passed to CreateCore; the
            // original-Id dictionaries are used only by AdjastId_UpdateAnnual.
            Dictionary<int, BEBu> buDic = beBuList.ToDictionary(target => target.Id);

            Dictionary<int, BEKmk> kmkDic = beKmkList.ToDictionary(target => target.Id);

            // 登録する領域ユーザーリスト
            List<BEAccAreaUser> insertAccAreaUserList = new List<BEAccAreaUser>();

            // 更新する領域ユーザーリスト
            List<BEAccAreaUser> updateAccAreaUserList = new List<BEAccAreaUser>();

            // Exists stops at the first row that records an error, and the method then returns
            // that error without any batch write.
            if (beAreaUserList.Exists(beAreaUser =>
            {
                BECommonAreaUser commonAreaUser;
                // TryGetValue leaves commonAreaUser null for a user ID not yet in the area, which
                // selects the create branch below.
                areaUserDictionary.TryGetValue(beAreaUser.UserId, out commonAreaUser);

                // With reUpdate true, only users that have no common record reach the create
                // branch. An existing user is either skipped here or falls through both branches,
                // so nothing is queued for it. With reUpdate false, every row continues.
                if ((commonAreaUser != null && (commonAreaUser.Status == AreaUserStatus.Available || beAreaUser.Status == AreaUserStatus.Disabled)) && reUpdate)
                {
                    // 既存の領域ユーザーが「有効」、または取込データが「無効」の場合、再取込を行わない
                    return false;
                }

                // IDを調整
                AdjastId_UpdateAnnual(commonBu, orgIdKeyBuDic, orgIdKeyKmkDic, beAreaUser);

                // 伝票入力制限はなしで登録を行う
                beAreaUser.JournalRestrictionStartDate = IntDate.Empty;
                // Both restriction dates are cleared on every imported row, so imported users
                // start with no journal restriction.
                beAreaUser.JournalRestrictionEndDate = IntDate.Empty;

                // In the create branch the common record is written by CreateCore in unsafe mode,
                // and only the accounting row is collected for the batch.
                if (commonAreaUser == null)
                {
                    // 領域ユーザーの新規登録

                    BEAreaUser listAreaUser = null;
                    BEAccAreaUser listAccAreaUser = null;
                    if ((commonAreaUser != null) &&
                        accAreaUserDictionary.TryGetValue(commonAreaUser.Id, out listAccAreaUser))
                    {
                        listAreaUser = BEAreaUser.CreateBEAreaUser(commonAreaUser, listAccAreaUser);
                    }
                    // These are the same flags as the bulk unsafe create: no common check, unsafe
                    // constraint list, and no accounting write.
                    BusinessEntityResult<BEAreaUser> createResult =
                        this.CreateCore(beAreaUser, listAreaUser, null, false, true, false, buDic, kmkDic);
                    if (createResult.Status == BusinessStatus.Error)
                    {
                        methodContext.SetConstraintError(
                                createResult.ErrorCode.Substring(8),
                                createResult.ErrorMessage);
                        return true;
                    }
                    // An accounting row may already exist for the Id just assigned; then it is
                    // queued for update rather than insert, which avoids a primary key clash in
                    // BatchInsert.
                    if (accAreaUserDictionary.ContainsKey(createResult.Target.Id))
                    {
                        updateAccAreaUserList.Add(beAreaUser.CreateBEAccAreaUser());
                    }
                    else
                    {
                        insertAccAreaUserList.Add(createResult.Target.CreateBEAccAreaUser());
                    }
                }
                else if (reUpdate == false)
                {
                    // 領域ユーザーの更新

                    // ログオンユーザーの場合の特別処理
                    if (StringTool.Equals(beAreaUser.UserId, context.LogOnUserId, collationType))
                    {
                        // ログオンユーザーの場合の特別処理
                        // 既存のアプリケーションデータベースの領域ユーザーの情報を元に現在のアプリケーションデータベースの領域ユーザーへ更新を行う場合
                        // 領域ユーザー自身のチェックは行わないが更新時エラーとなるので先に比較を行ない
                        // 差分があるとき、ロックを取るのに都合がいいので
                        // 領域ユーザーのIDと日時を更新して一度登録を行う

                        BEAreaUser listCommonData = null;
                        BEAccAreaUser listAccAreaUser = null;
                        if ((commonAreaUser != null) &&
                            accAreaUserDictionary.TryGetValue(commonAreaUser.Id, out listAccAreaUser))
                        {
                            listCommonData = BEAreaUser.CreateBEAreaUser(commonAreaUser, listAccAreaUser);
                        }

                        // The stored Id and UpdateTime are copied so the ModifyCore update
                        // compares against the current row.
                        beAreaUser.Id = listCommonData.Id;
                        beAreaUser.UpdateTime = listCommonData.UpdateTime;
                        // allCheck false skips lock, existence and system-user checks. Because the
                        // user is the logon user, ModifyCore still goes through the common
                        // component's public Modify.
                        BusinessEntityResult<BEAreaUser> modifyResult = this.ModifyCore(beAreaUser, false, false, listCommonData, null);
                        if (modifyResult.Status == BusinessStatus.Error)
                        {
                            methodContext.SetConstraintError(
                                    modifyResult.ErrorCode.Substring(8),
                                    modifyResult.ErrorMessage);
                            return true;
                        }
                    }
                    // The existing Id is assigned so the accounting row updates the matching
                    // record; the common record of other users is left untouched.
                    beAreaUser.Id = commonAreaUser.Id;
                    updateAccAreaUserList.Add(beAreaUser.CreateBEAccAreaUser());
                }
                return false;
            }))
            {
                return result;
            }

            #region ファイルの内容をDB登録・更新
            try
            {
                // Inserts run before updates. A violation in either is mapped by the same
                // constraint-name switch used by the bulk create.
                daAccAreaUser.BatchInsert(insertAccAreaUserList);
                daAccAreaUser.BatchUpdate(updateAccAreaUserList);
            }
            catch (DuplicateKeyConstraintException ue)
            {
                ConstraintUnique constraintUnique = null;
                switch (ue.Constraint)
                {
                    case DbConstraints.PK_AccAreaUser:
                        constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2(Info));
                        break;
                    case DbConstraints.UK_MasterLock_AreaUserId_LockKmkId_LockBuId:
                        constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("マスターロック"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintUnique);
            }
            catch (ReferenceConstraintException rce)
            {
                ConstraintReferenceTo constraintReferenceTo = null;
                switch (rce.Constraint)
                {
                    case DbConstraints.FK_AccAreaUser_BuId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "所属部門"));
                        break;
                    case DbConstraints.FK_MasterLock_LockKmkId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1("マスターロック", "勘定科目"));
                        break;
                    case DbConstraints.FK_MasterLock_LockBuId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1("マスターロック", "部門"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintReferenceTo);
            }
            #endregion ファイルの内容をDB登録・更新

            // The whole area is re-read, so the caller gets every area user, not only the imported
            // ones.
            BusinessEntityResult<List<BEAreaUser>> findResult = this.Find(null);
            result.Target = findResult.Target;
            return result;
        }

        /// <summary>
        /// Rewrites the department and master-lock IDs of one imported user from the IDs carried in
        /// the file to the IDs of this area, using the original-Id dictionaries. For example, BuId
        /// 12 mapping to a department with Id 40 becomes 40.
        /// </summary>
        private static void AdjastId_UpdateAnnual(BEBu commonBu, Dictionary<int, BEBu> orgIdKeyBuDic, Dictionary<int, BEKmk> orgIdKeyKmkDic, BEAreaUser beAreaUser)
        {
            // A BuId of 0 is never looked up, so it falls to the common department below.
            BEBu adjustBu = null;
            if (beAreaUser.BuId != 0)
            {
                orgIdKeyBuDic.TryGetValue(beAreaUser.BuId, out adjustBu);
            }
            // An unmapped department, or BuId 0, becomes the common department's Id; if no common
            // department exists, BuId keeps its imported value.
            if (adjustBu == null)
            {
                adjustBu = commonBu;
            }
            if (adjustBu != null)
            {
                beAreaUser.BuId = adjustBu.Id;
            }

            // Master locks that cannot be mapped are removed after the loop, because removing them
            // while ForEach runs would change the list during enumeration.
            HashSet<BEMasterLock> eraseTargetLockList = new HashSet<BEMasterLock>();
            beAreaUser.MasterLocks.ForEach(beMasterLock =>
            {
                // A lock with a department ID is mapped by department, otherwise one with an
                // account ID by account. A lock with both IDs zero is left as it is and kept.
                if (beMasterLock.LockBuId != 0)
                {
                    BEBu bu;
                    if (orgIdKeyBuDic.TryGetValue(beMasterLock.LockBuId, out bu))
                    {
                        beMasterLock.LockBuId = bu.Id;
                    }
                    else
                    {
                        eraseTargetLockList.Add(beMasterLock);
                    }
                }
                else if (beMasterLock.LockKmkId != 0)
                {
                    BEKmk kmk;
                    if (orgIdKeyKmkDic.TryGetValue(beMasterLock.LockKmkId, out kmk))
                    {
                        beMasterLock.LockKmkId = kmk.Id;
                    }
                    else
                    {
                        eraseTargetLockList.Add(beMasterLock);
                    }
                }
            });
            // The HashSet uses default equality, so exactly the unmapped lock instances are
            // removed.
            beAreaUser.MasterLocks.RemoveAll(target => eraseTargetLockList.Contains(target));
        }

        #endregion (internal)定期作業資料のインポート
        #region (internal)突合せ資料のインポート
        /// <summary>
        /// 突合せ資料(管理会計)のインポート 領域ユーザー一括登録
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_CreateCombinationArea + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<BEAreaUser>> IBCAreaUserInternal.CreateCombinationArea_Internal(List<BEAreaUser> beAreaUserList, BEBu beBu, List<BEKmk> beKmkList)
        {
            // Imports area users from matching material. Every row is forced onto one given
            // department, then either created or merged into the existing user with the same user
            // ID.
            BusinessEntityResult<List<BEAreaUser>> result = new BusinessEntityResult<List<BEAreaUser>>();
            BCAreaUserMethodContext methodContext = new BCAreaUserMethodContext(result);
            methodContext.Targets = beAreaUserList;
            methodContext.MethodCode = MethodCode_CreateCombinationArea;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEAreaUser>());
            // Unlike the other imports, each row's own spec is also checked here.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEAreaUser>());
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            // 領域ユーザーの情報
            BPContext context = CallContextAccessor.GetBPContext();

            // ログオンユーザーのデータベース照合順序
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName).BusinessValue;

            // 実行データベース内にある有効な全領域ユーザーの情報
            BusinessEntityResult<List<BEAreaUser>> list = Find(new BEAreaUserCondition() { Status = AreaUserStatus.Available });
            // Find is called with Status Available only, so a disabled user is not in the
            // dictionary and a row for one goes to the create branch.
            List<BEAreaUser> areaUserList = list.Target;

            // ユーザーIDで検索できる辞書
            Dictionary<string, BEAreaUser> areaUserDictionary = areaUserList.ToDictionary(
                target => target.UserId,
                StringTool.CreateEqualityComparer(collationType));

            // 登録する領域ユーザーリスト
            List<BEAccAreaUser> insertAccAreaUserList = new List<BEAccAreaUser>();

            // 更新する領域ユーザーリスト
            List<BEAccAreaUser> updateAccAreaUserList = new List<BEAccAreaUser>();

            // 勘定科目IDで検索できる辞書
            var kmkDic = beKmkList.ToDictionary(target => target.Id);

            // 部門IDで検索できる辞書
            var buDic = new Dictionary<int, BEBu>();
            // buDic holds only the single target department, which is all CreateCore needs because
            // every row is forced onto it.
            buDic.Add(beBu.Id, beBu);

            // As in the other imports, Exists stops at the first row that records an error.
            if (beAreaUserList.Exists(beAreaUser =>
            {
                BEAreaUser areaUser;
                areaUserDictionary.TryGetValue(beAreaUser.UserId, out areaUser);

                // Every row gets the target department, whatever the file said.
                beAreaUser.BuId = beBu.Id;
                // Department locks are dropped because they referred to the source's departments;
                // account locks are kept and checked through kmkDic.
                beAreaUser.MasterLocks.RemoveAll(beMasterLock => (beMasterLock.LockBuId != 0));

                if(areaUser == null)
                {
                    // 領域ユーザーの新規登録
                    // (前年度からの初期登録のときに一応想定)
                    BusinessEntityResult<BEAreaUser> createResult =
                        this.CreateCore(beAreaUser, areaUser, null, false, true, false, buDic, kmkDic);

                    // The create uses unsafe mode with no accounting write, the same as the bulk
                    // create; its error stops the whole import.
                    if (createResult.Status == BusinessStatus.Error)
                    {
                        methodContext.SetConstraintError(
                                createResult.ErrorCode.Substring(8),
                                createResult.ErrorMessage);
                        return true;
                    }
                    insertAccAreaUserList.Add(createResult.Target.CreateBEAccAreaUser());
                }
                else 
                {
                    // 領域ユーザーの更新
                    // ID の変更による影響を防ぐため、ここではユーザーIDでマージする
                    beAreaUser.Id = areaUser.Id;
                    // The existing user's Id is set on the row so BatchUpdate overwrites that
                    // user's accounting record.
                    updateAccAreaUserList.Add(beAreaUser.CreateBEAccAreaUser());
                }
                return false;
            }))
            {
                return result;
            }

            #region ファイルの内容をDB登録・更新
            try
            {
                DAAccAreaUserJournalRestriction daAccAreaUser = DAFactory.Instance.CreateDAAccAreaUser();
                // New rows are inserted before existing rows are updated, in one try block shared
                // by the constraint mapping below.
                daAccAreaUser.BatchInsert(insertAccAreaUserList);
                daAccAreaUser.BatchUpdate(updateAccAreaUserList);
            }
            catch (DuplicateKeyConstraintException ue)
            {
                ConstraintUnique constraintUnique = null;
                switch (ue.Constraint)
                {
                    case DbConstraints.PK_AccAreaUser:
                        constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2(Info));
                        break;
                    case DbConstraints.UK_MasterLock_AreaUserId_LockKmkId_LockBuId:
                        constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("マスターロック"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintUnique);
            }
            catch (ReferenceConstraintException rce)
            {
                ConstraintReferenceTo constraintReferenceTo = null;
                switch (rce.Constraint)
                {
                    case DbConstraints.FK_AccAreaUser_BuId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "所属部門"));
                        break;
                    case DbConstraints.FK_MasterLock_LockKmkId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1("マスターロック", "勘定科目"));
                        break;
                    case DbConstraints.FK_MasterLock_LockBuId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1("マスターロック", "部門"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintReferenceTo);
            }
            #endregion ファイルの内容をDB登録・更新

            // The result lists all area users in the area after the import.
            list = this.Find(null);
            result.Target = list.Target;
            return result;
        }

        /// <summary>
        /// Builds the accounting record for a common user. An area-user entity supplies its own
        /// accounting part; otherwise an existing row is reused; otherwise defaults are built.
        /// Finally an empty department is filled with buId.
        /// </summary>
        private static BEAccAreaUser CreateAccAreaUserEntity(BECommonAreaUser beAreaUser, BEAccAreaUser beSource, int buId)
        {
            // A BEAreaUser is also a BECommonAreaUser, so this cast tells a full area user apart
            // from a plain common user.
            BEAreaUser areaUser = beAreaUser as BEAreaUser;
            BEAccAreaUser acc = null;
            if (areaUser == null)
            {
                // Defaults apply only when there is no existing row. For example, a
                // non-administrator at ProgramLevel 3 with buId 7 gets ApprovalLevel.Level0 and
                // BuId 7.
                if (beSource == null)
                {
                    acc = new BEAccAreaUser();
                    acc.Id = beAreaUser.Id;
                    acc.AlterRight = AlterRight.Original;
                    acc.JournalLockRight = true;
                    // Administrators and level 0 users get approval Level9, matching the fixed
                    // rights that ExceptionConstraintUserInCharge1 requires for level 0.
                    if ((beAreaUser.AppUserLevelCache == SystemUserLevel.Administrator) || (beAreaUser.ProgramLevel == 0))
                    {
                        acc.ApprovalRight = ApprovalLevel.Level9;
                    }
                    else
                    {
                        acc.ApprovalRight = ApprovalLevel.Level0;
                    }
                    acc.BuId = buId;
                    acc.ReserveAnnounce = 0;
                    acc.JournalRestrictionStartDate = IntDate.Empty;
                    acc.JournalRestrictionEndDate = IntDate.Empty;
                }
                else
                {
                    // The existing row is reused as the same instance, so the BuId fill below
                    // changes the caller's object as well.
                    acc = beSource;
                }
            }
            else
            {
                acc = areaUser.CreateBEAccAreaUser();
            }

            // A BuId of 0 is replaced even on an existing row or an area user's accounting part;
            // buId itself may also be 0.
            if (acc.BuId == 0)
            {
                acc.BuId = buId;
            }

            return acc;
        }

        /// <summary>
        /// データ領域のデータバージョンに応じた会計系領域ユーザーのデータアクセスを取得する。
        /// </summary>
        internal static DAAccAreaUser GetDAAccAreaUser()
        {
            // Chooses the data access by the data area's DataVersion: "2.5" or later gets
            // CreateDAAccAreaUser, and anything earlier, such as "2.4", gets
            // CreateDAAccAreaUserOriginal.
            BPContext context = CallContextAccessor.GetBPContext();
            if (VersionSettings.Compare(BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(context.DatabaseName, null, false).DataVersion, "2.5") >= 0)
            {
                return DAFactory.Instance.CreateDAAccAreaUser();
            }
            return DAFactory.Instance.CreateDAAccAreaUserOriginal();
        }

        #endregion (internal)突合せ資料のインポート
        #endregion
        #region 内部用メソッド と プロパティ

        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        private BusinessEntityResult<BEAreaUser> CreateCore(
            BEAreaUser beAreaUser,
            BEAreaUser beSource,
            BECommonSystemUser beSysUser,
            bool checkCommonConstraint,
            bool unSafeCreate,
            bool registerAccAreaUser,
            Dictionary<int, BEBu> buDic = null,
            Dictionary<int, BEKmk> kmkDic = null
            )
        {
            // 戻り値
            BusinessEntityResult<BEAreaUser> result = new BusinessEntityResult<BEAreaUser>();

            // メソッドコンテキスト
            BCAreaUserMethodContext methodContext = new BCAreaUserMethodContext(result);
            // buDic and kmkDic are handed to the context, so AdjustMasterData below works from
            // them instead of loading its own.
            methodContext.Target = beAreaUser;
            methodContext.MethodCode = MethodCode_Create;

            methodContext.Source = beSource;
            methodContext.SysUserSource = beSysUser;
            methodContext.BuDic = buDic;
            methodContext.KmkDic = kmkDic;

            // 制約チェック
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // Unsafe mode skips the status, lock-ID, lock-type, responsibility and system-user
            // checks. Null, spec, lock uniqueness and user-ID uniqueness always run.
            if (!unSafeCreate)
            {
                methodContext.Constraints.Add(new ExceptionConstraintUserStateAvailable());
                methodContext.Constraints.Add(new ExceptionConstraintMasterLockId());
                methodContext.Constraints.Add(new ExceptionConstraintLockType());
                methodContext.Constraints.Add(new ExceptionConstraintUserInCharge1());
                methodContext.Constraints.Add(new ExceptionConstraintUserInCharge2());
            }
            methodContext.Constraints.Add(new ExceptionConstraintKmkBuUnique());
            if (!unSafeCreate)
            {
                methodContext.Constraints.Add(new ConstraintSysUserConsistency());
            }
            // ConstraintUniqueAreaUserId runs in both modes, so a user ID already in the area is
            // rejected even by the imports.
            methodContext.Constraints.Add(new ConstraintUniqueAreaUserId());
            if (!unSafeCreate)
            {
                methodContext.Constraints.Add(new ConstraintReferenceToSysUser());
            }

            // The constraints run in the order they were added, and the first error stops the
            // create before anything is written.
            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 実体を調整する
            if (unSafeCreate && !methodContext.AdjustMasterData(beAreaUser))
            {
                // AdjustMasterData runs only in unsafe mode; when it fails, its error is already
                // on result through the context.
                return result;
            }

            BPContext context = CallContextAccessor.GetBPContext();

            #region 新規作成処理（登録）
            try
            {
                // Only the public Create path, with the common check on and unsafe off, uses the
                // component's Create and its checks; every other combination resets Id to 0 and
                // calls Create_Internal on the current database.
                if (checkCommonConstraint && !unSafeCreate)
                {
                    BusinessEntityResult<BECommonAreaUser> commonResult =
                        BCCommonFactory.Instance.CreateBCCommonAreaUser().Create(beAreaUser);
                    if (commonResult.Status == BusinessStatus.Error)
                    {
                        // The component's unique-violation code, built for
                        // FunctionType.Application and ErrorType.Unique with "BCAUS", is turned
                        // into this class's "010" duplicate message naming the user ID.
                        if (commonResult.ErrorCode ==
                            ErrorCode.GetErrorCodeString(FunctionType.Application, ErrorType.Unique, "BCAUS"))
                        {
                            methodContext.SetConstraintError("010", ErrorMessageConstraint.GetUniqueIdMessage1(Info, beAreaUser.UserId));
                            return result;
                        }

                        methodContext.SetConstraintError(commonResult.ErrorCode.Substring(8, 3), commonResult.ErrorMessage);
                        result.InnerResult = commonResult;
                        return result;
                    }
                }
                else
                {
                    // Id is cleared before Create_Internal, so the entity does not carry an Id it
                    // brought in.
                    beAreaUser.Id = 0;
                    BCCommonFactory.Instance.CreateBCCommonAreaUser().Create_Internal(context.DatabaseName, beAreaUser);
                }

                // The accounting row is written here only for single creates; the bulk paths
                // collect it for a batch write instead.
                if (registerAccAreaUser)
                {
                    #region アカウント系領域ユーザー（AccAreaUser）
                    {
                        DAAccAreaUser daAccAreaUser = DAFactory.Instance.CreateDAAccAreaUser();
                        // An accounting row may already exist for the new Id, and its department
                        // and master locks are reused below.
                        List<BEAccAreaUser> accAreaUsers = daAccAreaUser.SelectWrapper(new BEAccAreaUserCondition { Id = beAreaUser.Id });
                        BEAccAreaUser prevAccArea = null;
                        if (accAreaUsers.Count > 0)
                        {
                            prevAccArea = accAreaUsers[0];
                        }

                        int buId = 0;
                        // The common department is needed only when there is no previous row or
                        // the previous row has no department; if it cannot be retrieved, the
                        // method returns with the context's error after the common record is
                        // already written.
                        if ((prevAccArea == null) || (prevAccArea.BuId == 0))
                        {
                            if (!methodContext.RetrieveCommonBu())
                            {
                                return result;
                            }
                            buId = methodContext.CommonBu.Id;
                        }

                        // For a BEAreaUser input, CreateAccAreaUserEntity returns the entity's own
                        // accounting part, so the caller's rights and locks are used.
                        BEAccAreaUser acc = CreateAccAreaUserEntity(beAreaUser, prevAccArea, buId);

                        // With no Source the row is inserted; with a Source the row is updated,
                        // keeping the previous row's master locks. Both calls receive the common
                        // record's UpdateTime.
                        if (methodContext.Source == null)
                        {
                            acc = daAccAreaUser.InsertWrapper(acc, beAreaUser.UpdateTime);
                        }
                        else
                        {
                            acc.MasterLocks = prevAccArea.MasterLocks;
                            int updateCount = 0;
                            acc = daAccAreaUser.UpdateWrapper(acc, beAreaUser.UpdateTime, out updateCount);
                        }
                        result.Target = BEAreaUser.CreateBEAreaUser(beAreaUser, acc);
                    }
                    #endregion アカウント系領域ユーザー（AccAreaUser）
                }
                else
                {
                    // Without an accounting write, the result is the caller's entity itself,
                    // carrying the Id set by the common create.
                    result.Target = beAreaUser;
                }
            }
            catch (DuplicateKeyConstraintException ue)
            {
                // Unlike the batch paths, a duplicate primary key message here names the user ID.
                ConstraintUnique constraintUnique = null;
                switch (ue.Constraint)
                {
                    case DbConstraints.PK_AccAreaUser:
                        // GetUniqueIdMessage1 takes the user ID, while the batch paths use
                        // GetUniqueIdMessage2 with no user.
                        constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage1(Info, beAreaUser.UserId));
                        break;
                    case DbConstraints.UK_MasterLock_AreaUserId_LockKmkId_LockBuId:
                        constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("マスターロック"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintUnique);
            }
            catch (ReferenceConstraintException rce)
            {
                ConstraintReferenceTo constraintReferenceTo = null;
                switch (rce.Constraint)
                {
                    case DbConstraints.FK_AccAreaUser_BuId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAreaUser.UserId, beAreaUser.NameCache, "所属部門"));
                        break;
                    case DbConstraints.FK_MasterLock_LockKmkId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1("マスターロック", "勘定科目"));
                        break;
                    case DbConstraints.FK_MasterLock_LockBuId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1("マスターロック", "部門"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintReferenceTo);
            }
            #endregion 新規作成処理（登録）

            // The summary is set only on success; the public Create sets it again afterwards.
            context.SetOpLogSummary("@Id", beAreaUser.UserId);
            context.SetOpLogSummary("@Name", beAreaUser.NameCache);

            return result;
        }

        #region 修正処理（更新）  

        /// <summary>
        /// 領域ユーザーを修正する。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        [OperationLogEntry(OperationLogType.Modify, "領域ユーザー[@Id @Name]を修正")]
        private BusinessEntityResult<BEAreaUser> ModifyCore(BEAreaUser beAreaUser, bool allCheck, bool checkCommonConstraint, BEAreaUser beSource, BECommonSystemUser beSysUser)
        {
            // Shared update path. It checks constraints, writes the common record, writes the
            // accounting row unless the user is level 0, then logs before and after values of each
            // right, lock and restriction period.
            BusinessEntityResult<BEAreaUser> result = new BusinessEntityResult<BEAreaUser>();

            BCAreaUserMethodContext methodContext = new BCAreaUserMethodContext(result);
            methodContext.Target = beAreaUser;
            methodContext.MethodCode = MethodCode_Modify;

            methodContext.Source = beSource;
            methodContext.SysUserSource = beSysUser;

            #region 制約チェック

            // Most of these constraints always run, so the lock-ID, lock-type, responsibility and
            // lock-uniqueness rules hold even for the import's logon-user update.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // ExceptionConstraintChangeId loads Source through Retrieve when it is missing, so the
            // later constraints and the before-values in the log have a stored record.
            methodContext.Constraints.Add(new ExceptionConstraintChangeId());
            methodContext.Constraints.Add(new ExceptionConstraintMasterLockId());
            methodContext.Constraints.Add(new ExceptionConstraintLockType());
            // Without allCheck there is no lock, existence or update-time check; the import path
            // sets Id and UpdateTime itself before calling.
            if (allCheck)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
                methodContext.Constraints.Add(new ConstraintExist(true, "003",
                                                                  ErrorMessageConstraint.GetNotExistMessage3_AreaUser(
                                                                      Info, beAreaUser)));
                methodContext.Constraints.Add(new ConstraintUpdate("004",
                                                 ErrorMessageConstraint.GetUpdateMessage3_AreaUser(Info, beAreaUser)));
            }
            // ExceptionConstraintChangeDeleted rejects any status change, so ModifyCore can never
            // enable or disable a user.
            methodContext.Constraints.Add(new ExceptionConstraintChangeDeleted());

            methodContext.Constraints.Add(new ExceptionConstraintUserInCharge1());
            methodContext.Constraints.Add(new ExceptionConstraintUserInCharge2());
            methodContext.Constraints.Add(new ExceptionConstraintKmkBuUnique());
            // The system-user consistency and reference checks also run only with allCheck.
            if (allCheck)
            {
                methodContext.Constraints.Add(new ConstraintSysUserConsistency());
                methodContext.Constraints.Add(new ConstraintReferenceToSysUser());
            }
            #endregion 制約チェック

            // The first error stops the update before the common component is called.
            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 実体を調整する
            if (allCheck && !methodContext.AdjustMasterData(beAreaUser))
            {
                // When AdjustMasterData fails, its error is already on result through the context.
                return result;
            }

            #region 修正処理
            // The context supplies both the logon user ID compared below and the database name for
            // Modify_Internal.
            BPContext context = CallContextAccessor.GetBPContext();
            try
            {
                // The public Modify is used when the common check is requested or the user being
                // changed is the logon user; otherwise Modify_Internal writes the current database
                // directly.
                if (checkCommonConstraint || context.LogOnUserId == beAreaUser.UserId)
                {
                    BusinessEntityResult<BECommonAreaUser> commonResult =
                        BCCommonFactory.Instance.CreateBCCommonAreaUser().Modify(beAreaUser);
                    if (commonResult.Status == BusinessStatus.Error)
                    {
                        methodContext.SetConstraintError(commonResult.ErrorCode.Substring(8, 3), commonResult.ErrorMessage);
                        result.InnerResult = commonResult;
                        return result;
                    }
                }
                else
                {
                    // Modify_Internal takes the current database name from the context.
                    BCCommonFactory.Instance.CreateBCCommonAreaUser().Modify_Internal(context.DatabaseName, beAreaUser);
                }

                #region アカウント系領域ユーザー（AccAreaUser）
                {
                    BEAccAreaUser acc = null;
                    // For a level 0 user no accounting row is written; the result is built from
                    // the entity's own accounting part.
                    if (beAreaUser.ProgramLevel == 0)
                    {
                        acc = beAreaUser.CreateBEAccAreaUser();
                    }
                    else
                    {
                        int updateCount = 0;
                        // UpdateWrapper receives the common record's UpdateTime and returns the
                        // stored accounting row used for the result.
                        acc = DAFactory.Instance.CreateDAAccAreaUser().UpdateWrapper(beAreaUser.CreateBEAccAreaUser(), beAreaUser.UpdateTime, out updateCount);
                    }

                    result.Target = BEAreaUser.CreateBEAreaUser(beAreaUser, acc);
                }
                #endregion アカウント系領域ユーザー（AccAreaUser）
            }
            catch (DuplicateKeyConstraintException ue)
            {
                // Only a duplicate master-lock key becomes error "010"; a duplicate primary key is
                // rethrown, unlike in CreateCore.
                ConstraintUnique constraintUnique = null;
                string constraintName = ue.Constraint;
                if (constraintName == DbConstraints.UK_MasterLock_AreaUserId_LockKmkId_LockBuId)
                {
                    constraintUnique = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("マスターロック"));
                }
                else
                {
                    throw;
                }
                return methodContext.SetConstraintError(constraintUnique);
            }
            catch (ReferenceConstraintException rce)
            {
                ConstraintReferenceTo constraintReferenceTo = null;
                switch (rce.Constraint)
                {
                    case DbConstraints.FK_AccAreaUser_BuId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAreaUser.UserId, beAreaUser.NameCache, "所属部門"));
                        break;
                    case DbConstraints.FK_MasterLock_LockKmkId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1("マスターロック", "勘定科目"));
                        break;
                    case DbConstraints.FK_MasterLock_LockBuId:
                        constraintReferenceTo = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1("マスターロック", "部門"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintReferenceTo);
            }
            #endregion 修正処理（更新）

            // Unlock releases the lock taken by ConstraintBeginLock once both writes have
            // succeeded.
            methodContext.Unlock();

            context.SetOpLogSummary("@Id", beAreaUser.UserId);
            context.SetOpLogSummary("@Name", beAreaUser.NameCache);

            // beforeAreaUser is the stored Source, either passed in or loaded by the constraints,
            // so each detail line pairs stored and written values.
            BEAreaUser afterAreaUser = result.Target;
            BEAreaUser beforeAreaUser = methodContext.Source as BEAreaUser;

            string afterOperationLevelText = string.Empty;
            string beforeOperationLevelText = string.Empty;

            // Level 0 is logged with a fixed label; any other level is "レベル" followed by the level
            // digits passed through ToZenkakuKana, so level 3 is built from "3".
            if (afterAreaUser.ProgramLevel == 0)
            {
                afterOperationLevelText = "領域責任者";
            }
            else
            {
                afterOperationLevelText = string.Format("レベル{0}", afterAreaUser.ProgramLevel.ToString().ToZenkakuKana());
            }
            if (beforeAreaUser.ProgramLevel == 0)
            {
                beforeOperationLevelText = "領域責任者";
            }
            else
            {
                beforeOperationLevelText = string.Format("レベル{0}", beforeAreaUser.ProgramLevel.ToString().ToZenkakuKana());
            }

            // Each AddDetailValue call adds one line with a label, the before text and the after
            // text.
            context.CurrentOpLog.AddDetailValue(
                "処理レベル",
                beforeOperationLevelText,
                afterOperationLevelText);

            context.CurrentOpLog.AddDetailValue(
                "仕訳変更・削除権",
                beforeAreaUser.AlterRight.ToStringEx(),
                afterAreaUser.AlterRight.ToStringEx());

            context.CurrentOpLog.AddDetailValue(
                "承認権レベル",
                beforeAreaUser.ApprovalRight.ToStringEx(),
                afterAreaUser.ApprovalRight.ToStringEx());

            context.CurrentOpLog.AddDetailValue(
                "仕訳締切権",
                beforeAreaUser.JournalLockRight ? "あり" : "なし",
                afterAreaUser.JournalLockRight ? "あり" : "なし");

            // A lock counts as an account lock when LockKmkId is non-zero, and as a department
            // lock when LockBuId is non-zero. Each line logs only whether at least one lock of
            // that kind and LockType exists, not which masters.
            context.CurrentOpLog.AddDetailValue(
                "勘定科目入力ロック",
                beforeAreaUser.MasterLocks.Exists(masterLock => (masterLock.LockKmkId != 0 && masterLock.LockType == MasterLockType.Locked)) ? "あり" : "なし",
                afterAreaUser.MasterLocks.Exists(masterLock => (masterLock.LockKmkId != 0 && masterLock.LockType == MasterLockType.Locked)) ? "あり" : "なし");
            context.CurrentOpLog.AddDetailValue(
                "勘定科目参照ロック",
                beforeAreaUser.MasterLocks.Exists(masterLock => (masterLock.LockKmkId != 0 && masterLock.LockType == MasterLockType.RefLock)) ? "あり" : "なし",
                afterAreaUser.MasterLocks.Exists(masterLock => (masterLock.LockKmkId != 0 && masterLock.LockType == MasterLockType.RefLock)) ? "あり" : "なし");

            context.CurrentOpLog.AddDetailValue(
                "部門入力ロック",
                beforeAreaUser.MasterLocks.Exists(masterLock => (masterLock.LockBuId != 0 && masterLock.LockType == MasterLockType.Locked)) ? "あり" : "なし",
                afterAreaUser.MasterLocks.Exists(masterLock => (masterLock.LockBuId != 0 && masterLock.LockType == MasterLockType.Locked)) ? "あり" : "なし");
            context.CurrentOpLog.AddDetailValue(
                "部門参照ロック",
                beforeAreaUser.MasterLocks.Exists(masterLock => (masterLock.LockBuId != 0 && masterLock.LockType == MasterLockType.RefLock)) ? "あり" : "なし",
                afterAreaUser.MasterLocks.Exists(masterLock => (masterLock.LockBuId != 0 && masterLock.LockType == MasterLockType.RefLock)) ? "あり" : "なし");

            // The restriction text comes from GetJournalRestrictRangeLogText for both the stored
            // and the written user.
            context.CurrentOpLog.AddDetailValue(
                "伝票入力制限期間",
                GetJournalRestrictRangeLogText(beforeAreaUser),
                GetJournalRestrictRangeLogText(afterAreaUser));

            return result;
        }

        /// <summary>
        /// Turns the restriction period into log text. Forbid has no start date because it runs
        /// from the start of the period. An unknown state throws instead of logging something
        /// misleading.
        /// </summary>
        private static string GetJournalRestrictRangeLogText(BEAreaUser areaUser)
        {
            // The state comes from the entity's own GetJournalRestrictionState, so the text
            // follows the same rule the entity uses for its dates.
            switch (areaUser.GetJournalRestrictionState())
            {
                case JournalRestrictionState.None:
                    return "制限なし";
                // For Forbid only the end date is printed, after a fixed fiscal-start label; for
                // Allow both dates are printed with ToAccSeirekiString.
                case JournalRestrictionState.Forbid:
                    return string.Format(
                        "禁止期間(期首日 ～ {0})",
                        areaUser.JournalRestrictionEndDate.ToAccSeirekiString());
                case JournalRestrictionState.Allow:
                    return string.Format(
                        "許可期間({0} ～ {1})",
                        areaUser.JournalRestrictionStartDate.ToAccSeirekiString(),
                        areaUser.JournalRestrictionEndDate.ToAccSeirekiString());
                // An unknown state throws an argument exception instead of producing text.
                default:
                    throw new TormetoArgumentException("想定外の JournalRestrictionState が指定されました。");
            }
        }
        #endregion 修正処理（更新）

        #endregion

        #region プラグインI/F 実装
        /// <summary>
        /// 領域ユーザーを基本システムから登録したとき、領域ユーザーを会計システムから登録を行う。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify)]
        [TransactionSupport(TransactionMode.Supported)]
        void IBCAppAreaUserPlugin.OnBECommonAreaUserCreated(BECommonAreaUser beAreaUser)
        {
            // The create paths in this class hand BEAreaUser entities to the common component and
            // write or batch their own accounting rows, so only plain common users get a row here.
            if ((beAreaUser is BEAreaUser) == true)
            {
                return;
            }

            // The data access follows the data area's version through GetDAAccAreaUser.
            DAAccAreaUser accUser = GetDAAccAreaUser();

            // A row may already exist for this Id; if so it is updated instead of inserted.
            List<BEAccAreaUser> areaUsers = accUser.SelectWrapper(new BEAccAreaUserCondition { Id = beAreaUser.Id });

            BEAccAreaUser prevAccArea = null;
            if (areaUsers.Count > 0)
            {
                prevAccArea = areaUsers[0];
            }

            int buId = 0;
            // The common department is looked up only when there is no row or the row has no
            // department.
            if ((prevAccArea == null) || (prevAccArea.BuId == 0))
            {
                // A non-positive value from GetCommonBuId_Internal leaves buId at 0.
                BusinessIntResult result = BCFactory.Instance.CreateBCBuInternal().GetCommonBuId_Internal(false);

                if (result.BusinessValue > 0)
                {
                    buId = result.BusinessValue;
                }
            }

            // With a previous row, CreateAccAreaUserEntity returns that row itself, filling its
            // department only when empty.
            BEAccAreaUser beData = CreateAccAreaUserEntity(beAreaUser, prevAccArea, buId);

            // Insert or update follows whether a row existed, and both writes receive the common
            // record's UpdateTime.
            if (prevAccArea == null)
            {
                accUser.InsertWrapper(beData, beAreaUser.UpdateTime);
            }
            else
            {
                int updateCount = 0;
                accUser.UpdateWrapper(beData, beAreaUser.UpdateTime, out updateCount);
            }
        }

        /// <summary>
        /// 領域ユーザーを基本システムから登録したとき、領域ユーザーを会計システムから登録を行う。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify)]
        [TransactionSupport(TransactionMode.Supported)]
        void IBCAppAreaUserPlugin.OnBECommonAreaUsersCreated(List<BECommonAreaUser> beAreaUsers)
        {
            // Bulk form of the create callback. All accounting rows and the common department are
            // read once, and then one batch insert and one batch update are made.
            DAAccAreaUser accUser = GetDAAccAreaUser();

            // All rows are loaded, not only those for the given users, so the dictionary lookup
            // below can replace a query per user.
            List<BEAccAreaUser> accFindResult = accUser.SelectWrapper(null);

            int buId = 0;
            // The common department is fetched even when every user already has a department,
            // because the same buId is used for all of them.
            BusinessIntResult buIdResult = BCFactory.Instance.CreateBCBuInternal().GetCommonBuId_Internal(false);

            if (buIdResult.BusinessValue > 0)
            {
                buId = buIdResult.BusinessValue;
            }

            // ToDictionary throws if two accounting rows share an Id.
            Dictionary<int, BEAccAreaUser> userDic = accFindResult.ToDictionary(target => target.Id);
            List<BEAccAreaUser> insertList = new List<BEAccAreaUser>();
            List<BEAccAreaUser> updateList = new List<BEAccAreaUser>();

            // BEAreaUser instances are not skipped here; CreateAccAreaUserEntity takes their own
            // accounting part.
            beAreaUsers.ForEach(beAreaUser =>
            {
                BEAccAreaUser prevAccArea = null;
                userDic.TryGetValue(beAreaUser.Id, out prevAccArea);
                BEAccAreaUser beData = CreateAccAreaUserEntity(beAreaUser, prevAccArea, buId);

                if (prevAccArea == null)
                {
                    insertList.Add(beData);
                }
                else
                {
                    updateList.Add(beData);
                }
            }
            );

            // Inserts go before updates, and an empty list in either call is passed as is.
            accUser.BatchInsert(insertList);
            accUser.BatchUpdate(updateList);
        }

        /// <summary>
        /// 領域ユーザーを基本システムから修正したとき、領域ユーザーを会計システムから修正を行う。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify)]
        [TransactionSupport(TransactionMode.Supported)]
        void IBCAppAreaUserPlugin.OnBECommonAreaUserModified(BECommonAreaUser beAreaUser)
        {
            // Only level 0 users are handled; changes to other users need no accounting adjustment
            // here.
            if (beAreaUser.ProgramLevel != 0)
            {
                return;
            }

            // A BEAreaUser already carries accounting data; a plain common user gets it built from
            // the stored row or defaults.
            BEAreaUser areaUser = beAreaUser as BEAreaUser;
            DAAccAreaUser accUser = GetDAAccAreaUser();

            // For a plain common user the stored row is loaded, and the common department is used
            // only when the row is missing or has no department.
            if (areaUser == null)
            {
                //ユーザーがあるかどうかチェック
                List<BEAccAreaUser> areaUsers = accUser.SelectWrapper(new BEAccAreaUserCondition { Id = beAreaUser.Id });

                BEAccAreaUser prevAccArea = null;
                if (areaUsers.Count > 0)
                {
                    prevAccArea = areaUsers[0];
                }

                int buId = 0;
                if ((prevAccArea == null) || (prevAccArea.BuId == 0))
                {
                    // This lookup passes true, while the create callbacks pass false.
                    BusinessIntResult result = BCFactory.Instance.CreateBCBuInternal().GetCommonBuId_Internal(true);

                    if (result.BusinessValue > 0)
                    {
                        buId = result.BusinessValue;
                    }
                }

                BEAccAreaUser beData = CreateAccAreaUserEntity(beAreaUser, prevAccArea, buId);

                // Combining into a BEAreaUser lets both cases use CreateBEAccAreaUser below.
                areaUser = BEAreaUser.CreateBEAreaUser(beAreaUser, beData);
            }

            //領域ユーザーを更新する
            int count = 0; // 意味なしのダミー変数

            // The rights are forced to the values ExceptionConstraintUserInCharge1 and
            // ExceptionConstraintUserInCharge2 demand for level 0: Original, Level9, journal lock
            // right and no master locks.
            BEAccAreaUser data = areaUser.CreateBEAccAreaUser();
            data.AlterRight = AlterRight.Original;
            data.ApprovalRight = ApprovalLevel.Level9;
            data.JournalLockRight = true;
            data.MasterLocks.Clear();

            // count receives the update count and is not read afterwards.
            accUser.UpdateWrapper(data, beAreaUser.UpdateTime, out count);
        }

        /// <summary>
        /// 領域ユーザーを基本システムから状態を変更したとき、領域ユーザーを会計システムから状態を変更を行う。
        /// </summary>
        [MethodException(ExceptionVerbType.Erase)]
        void IBCAppAreaUserPlugin.OnBECommonAreaUserDisabled(BECommonAreaUser beAreaUser)
        {
        }

        /// <summary>
        /// 領域ユーザーを基本システムから削除したとき、領域ユーザーを会計システムから削除を行う。
        /// </summary>
        [MethodException(ExceptionVerbType.Erase)]
        void IBCAppAreaUserPlugin.OnBECommonAreaUserErased(BECommonAreaUser beAreaUser)
        {
        }

        #endregion プラグインI/F 実装

        #region 領域ユーザー切断プラグイン
        /// <summary>
        /// 領域ユーザーの切断を行っている時 の処理を行う最後のプラグイン ジョブ
        /// </summary>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_OnMissingAreaUserErasing + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessResult IBCAppAreaUserMissingPlugin.OnMissingAreaUserErasing(BECommonAreaUser beMissingAreaUser)
        {
            // A null user is an argument error, thrown before anything is deleted.
            if (beMissingAreaUser == null)
            {
                throw new TormetoArgumentException();
            }

            // 領域ユーザーの削除
            DAAccAreaUserJournalRestriction daAccAreaUserId = DAFactory.Instance.CreateDAAccAreaUser();
            // The accounting row is deleted first, then its master locks with the three-argument
            // overload, and then the reserve, reserve account/sub-account and list-condition data.
            daAccAreaUserId.Delete(beMissingAreaUser.Id);
            daAccAreaUserId.DeleteMasterLock(beMissingAreaUser.Id, 0, 0);

            // 予約伝票の削除
            AccBusinessResult reserveResult = BCFactory.Instance.CreateBCReserveInternal().EraseReserveUser_Internal(beMissingAreaUser.Id);
            // Each cleanup returns its own error result unchanged and stops the remaining steps.
            if (reserveResult.Status == BusinessStatus.Error)
            {
                return reserveResult;
            }
            // 予約科目・補助情報の削除
            AccBusinessResult reserveKmkHojoResult = BCFactory.Instance.CreateBCReserveKmkHojoInternal().EraseUser_Internal(beMissingAreaUser.Id);
            if (reserveKmkHojoResult.Status == BusinessStatus.Error)
            {
                return reserveKmkHojoResult;
            }
            // 一覧条件一時テーブルの削除
            AccBusinessResult listResult = BCFactory.Instance.CreateBCListConditionInternal().EraseUser_Internal(beMissingAreaUser.Id);
            if (listResult.Status == BusinessStatus.Error)
            {
                return listResult;
            }

            // ビジネスロジック返却値
            BusinessResult result = new BusinessResult();

            // 仕訳で使用されているかチェック
            BusinessBoolResult result_1 = BCFactory.Instance.CreateBCJournalInternal().ContainsAreaUser_Internal(beMissingAreaUser.Id);
            // Usage checks come last: an error from the check itself is returned as is, while a
            // true value yields an ExistUse error saying the user is used in journals.
            if (result_1.Status == BusinessStatus.Error)
            {
                return result_1;
            }
            else if (result_1.BusinessValue == true)
            {
                // The code is this method's code followed by the ExistUse number; the message says
                // the user cannot be deleted because journals use it.
                result.SetErrorInfo(MethodCode_OnMissingAreaUserErasing +
                        ErrorCode.GetErrorCodeNumberString(ErrorType.ExistUse), 
                        string.Format("{0}で使用されているので削除できません。", "仕訳"));
                return result;
            }

            // マスター履歴で使用されているかチェック
            BusinessBoolResult result_2 = BCFactory.Instance.CreateBCMasterLogInternal().ContainsAreaUser_Internal(beMissingAreaUser.Id);
            // The same rule applies to master history: a check error is returned as is, and usage
            // blocks the deletion with an ExistUse error.
            if (result_2.Status == BusinessStatus.Error)
            {
                return result_2;
            }
            else if (result_2.BusinessValue == true)
            {
                result.SetErrorInfo(MethodCode_OnMissingAreaUserErasing +
                        ErrorCode.GetErrorCodeNumberString(ErrorType.ExistUse),
                        string.Format("{0}で使用されているので削除できません。", "マスター履歴"));
                return result;
            }

            // Reaching here means every cleanup ran and neither journals nor master history use
            // the user.
            return result;
        }

        #endregion

        #region 領域ユーザーコピープラグイン

        /// <summary>
        /// 領域ユーザーのコピーを行っている時 の処理を行う最後のプラグイン ジョブ
        /// </summary>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_OnAreaUsersCopying + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessResult IBCAppAreaUserCopyPlugin.OnAreaUsersCopying(BEAppAreaUserCopyCondition beCondition)
        {
            // Copies accounting data from a source area's users to users of the current area.
            // Source information must be loaded first, because it builds the user-ID dictionary
            // that every copy step uses.
            AreaUserCopyingManager analysiser = new AreaUserCopyingManager(beCondition);
            BPContext context = CallContextAccessor.GetBPContext();

            // コピー元の情報を取得
            context.OpenSession();
            try
            {
                // The session is opened and switched to the source area, so SetInformation(true)
                // reads source masters and the source collation; finally closes it even on error.
                context.ChangeDatabase(beCondition.SourceDataArea);
                // A failed load is returned right away, after the finally block has closed the
                // session.
                var result = analysiser.SetInformation(true);
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
            }
            finally
            {
                context.CloseSession();
            }

            // コピー先の情報を取得
            {
                // After the session closes, the target information is loaded from the current
                // area.
                var result = analysiser.SetInformation(false);
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
            }

            // 会計系領域ユーザー作成
            List<BEAccAreaUser> resultAreaUsers = new List<BEAccAreaUser>();
            // The ModifyCopyUsers rows are batch-updated and the CreateCopyUsers rows
            // batch-inserted; the entities returned by both are gathered for the list-condition
            // copy.
            var accAreaUser = DAFactory.Instance.CreateDAAccAreaUser();
            resultAreaUsers.AddRange(accAreaUser.BatchUpdate(analysiser.CopyAccAreaUsers(beCondition.ModifyCopyUsers)));
            resultAreaUsers.AddRange(accAreaUser.BatchInsert(analysiser.CopyAccAreaUsers(beCondition.CreateCopyUsers)));

            // 一覧条件出力作成
            var users = new List<BECommonAreaUser>();
            // Both user lists are combined so list conditions and reserve data are copied for
            // every affected user.
            users.AddRange(beCondition.ModifyCopyUsers);
            users.AddRange(beCondition.CreateCopyUsers);
            // List conditions are copied first and reserve account/sub-account data second, and
            // each error stops the copy with its own result.
            var resultBusinessResult = analysiser.CopyListCondition(users, resultAreaUsers);
            if (resultBusinessResult.Status == BusinessStatus.Error)
            {
                return resultBusinessResult;
            }

            // 予約科目・補助作成
            var reserveResult = analysiser.CopyReserveKmkHojo(users);
            if (reserveResult.Status == BusinessStatus.Error)
            {
                return reserveResult;
            }

            // Success returns a new empty result rather than any step's result.
            return new BusinessResult();
        }

        /// <summary>
        /// コピー情報をまとめたクラス
        /// </summary>
        private class AreaUserCopyingManager
        {
            /// <summary>
            /// 追加・更新するユーザーの条件
            /// </summary>
            private BEAppAreaUserCopyCondition m_Condition;

            /// <summary>
            /// 領域ユーザーのコピー元のユーザーIDをキーとしたディクショナリ
            /// </summary>
            /// <remarks>
            /// 会計系領域ユーザーの検索
            /// </remarks>
            private Dictionary<string, BEAccAreaUser> m_SourceUserIdAreaUserDict;

            /// <summary>
            /// コピー元の会計データベースの情報
            /// </summary>
            public AreaUserCopyingInformation SourceInformation { get; set; }

            /// <summary>
            /// コピー先の会計データベースの情報
            /// </summary>
            public AreaUserCopyingInformation TargetInformation { get; set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="beCondition">コピー情報</param>
            public AreaUserCopyingManager(BEAppAreaUserCopyCondition beCondition)
            {
                // The manager keeps the copy condition and two snapshots. SetInformation must be
                // called with true before false, because CopyAccAreaUsers, CopyListCondition and
                // CopyReserveKmkHojo read m_SourceUserIdAreaUserDict, which only the source call
                // builds.
                m_Condition = beCondition;
            }

            /// <summary>
            /// コピー情報をセットする。
            /// </summary>
            /// <param name="isSource">コピー元のときはTrue、それ以外(コピー先)はFalse</param>
            /// <returns></returns>
            public BusinessResult SetInformation(bool isSource)
            {
                // Each call loads a fresh snapshot from whatever database the session currently
                // points at.
                var info = new AreaUserCopyingInformation();

                // マスタ類を取得
                var result = info.LoadMasters(m_Condition.WithinCompany);
                // Anything other than Completed stops loading, so a warning status aborts the copy as
                // well.
                if (result.Status != BusinessStatus.Completed)
                {
                    // LoadMasters returns a new BusinessResult only when every step succeeded, so
                    // a non-Completed status here comes from a failed step.
                    return result;
                }

                // 会計データベースの情報を保存
                if (isSource)
                {
                    // SourceInformation must be set before the dictionary below, because its value
                    // selector reads AccAreaUserDictById.
                    this.SourceInformation = info;

                    // ユーザーIDをキーとした会計系領域ユーザーの辞書を作成
                    var collationResult = info.GetCollation();
                    // The collation is read while the session still points at the source area.
                    if (collationResult.Status == BusinessStatus.Error)
                    {
                        return collationResult;
                    }

                    // The dictionary uses the source collation to compare user IDs, so target
                    // users are matched to source users the way the source database compares them.
                    var collation = collationResult.BusinessValue;
                    // Each source copy user must have an accounting row, because the Id indexer
                    // throws KeyNotFoundException otherwise; two users equal under the collation
                    // make ToDictionary throw.
                    m_SourceUserIdAreaUserDict = m_Condition.SourceCopyUsers.ToDictionary(key => key.UserId,
                        value => this.SourceInformation.AccAreaUserDictById[value.Id],
                        StringTool.CreateEqualityComparer(collation));
                }
                else
                {
                    // The target snapshot supplies the maps that translate codes back into
                    // current-area IDs.
                    this.TargetInformation = info;
                }

                return result;
            }

            /// <summary>
            /// データ領域の一覧条件(部門リスト・部門グループ)が登録可能とチェックを行う
            /// </summary>
            /// <returns>
            /// 一覧出力がすべて含まれていればTrue、含まれていなければFalse
            /// </returns>
            private bool CanCopyBuListCondition()
            {
                // 部門チェック
                var isExistedBuCode = SourceInformation.BuDictByCode.Keys.All(sourceBuCode => TargetInformation.BuDictByCode.ContainsKey(sourceBuCode));
                // Every source department code must exist in the target. For example, source codes
                // {A, B} against target {A} fail here, and department list conditions are then
                // left out.
                if (!isExistedBuCode)
                {
                    return false;
                }

                // 部門グループチェック
                var isExistedBuGroupCode = SourceInformation.BuGroupDictByCode.Keys.All(sourceBuGroupCode => TargetInformation.BuGroupDictByCode.ContainsKey(sourceBuGroupCode));
                // Department group codes get the same all-present rule; the group dictionaries
                // exist only when the snapshots were loaded for a copy within the company.
                if (!isExistedBuGroupCode)
                {
                    return false;
                }

                // Both code sets are fully present in the target, so department list conditions
                // can be copied.
                return true;
            }

            /// <summary>
            /// データ領域の一覧条件(共通補助リスト)が登録可能とチェックを行う
            /// </summary>
            /// <returns>
            /// 一覧出力がすべて含まれていればTrue、含まれていなければFalse
            /// </returns>
            private bool CanCopyCommonHojoListCondition()
            {
                // コード+名称で一致している
                return SourceInformation.HojoCodeAndHojoNameTextCollection.All(sourceHojoCodeAndHojoNameText => TargetInformation.ExistsHojo(sourceHojoCodeAndHojoNameText));
            }

            /// <summary>
            /// データ領域の予約科目・補助がコピー可能かチェックを行う
            /// </summary>
            /// <returns>
            /// コピー可能であればTrue、それ以外はFalse
            /// </returns>
            private bool IsCopiesReserveKmkHojo()
            {
                // Every source account code must exist in the target; otherwise no reserve
                // account/sub-account data is copied at all.
                if (!SourceInformation.KmkDictByCode.Keys.All(sourceKmkCode => TargetInformation.KmkDictByCode.ContainsKey(sourceKmkCode)))
                {
                    return false;
                }

                // Sub-accounts are matched on their "[sub-account code]-[account code]" key, so a
                // sub-account moved to another account does not match.
                if (!SourceInformation.HojoDictByHojoAndKmkCode.Keys.All(sourceHojoAndKmkCode => TargetInformation.HojoDictByHojoAndKmkCode.ContainsKey(sourceHojoAndKmkCode)))
                {
                    return false;
                }

                // Both checks passed, so every reserve ID can be translated.
                return true;
            }

            /// <summary>
            /// 部門IDをコピー先データ領域のIDに変換する
            /// </summary>
            /// <param name="sourceBuId">コピー元の部門ID</param>
            /// <returns>
            /// コピー先データ領域が持つ部門ID
            /// </returns>
            private int GetBuIdFromTargetDataArea(int sourceBuId)
            {
                // Translation goes from source ID to code to target ID, and 0 means "no match" at
                // either step. For example, source Id 12 with code "100" becomes whatever Id code
                // "100" has in the target.
                string buCode;
                // A source ID missing from the source snapshot returns 0 at once.
                if (!SourceInformation.BuDictById.TryGetValue(sourceBuId, out buCode))
                {
                    // Callers treat 0 as "drop this reference".
                    return 0;
                }

                int targetBuId;
                // A code with no department in the target also yields 0.
                if (!TargetInformation.BuDictByCode.TryGetValue(buCode, out targetBuId))
                {
                    return 0;
                }

                // The result is the target area's Id for the same department code.
                return targetBuId;
            }

            /// <summary>
            /// 部門グループIDをコピー先データ領域のIDに変換する
            /// </summary>
            /// <param name="sourceBuGroupId">コピー元の部門グループID</param>
            /// <returns>
            /// コピー先データ領域が持つ部門グループID
            /// </returns>
            private int GetBuGroupIdFromTargetDataArea(int sourceBuGroupId)
            {
                // Groups are translated through their codes in the same way, and 0 means not
                // found.
                string buGroupCode;
                if (!SourceInformation.BuGroupDictById.TryGetValue(sourceBuGroupId, out buGroupCode))
                {
                    return 0;
                }

                int targetBuGroupId;
                if (!TargetInformation.BuGroupDictByCode.TryGetValue(buGroupCode, out targetBuGroupId))
                {
                    return 0;
                }

                return targetBuGroupId;
            }

            /// <summary>
            /// 共通補助のユニオンIDをコピー先データ領域のIDに変換する
            /// </summary>
            /// <param name="sourceHojoUnionId">コピー元の共通補助レポートのユニオンID</param>
            /// <returns>
            /// コピー先データ領域が持つ共通補助のユニオンID
            /// </returns>
            private int GetHojoUnionIdFromTargetDataArea(int sourceHojoUnionId)
            {
                // Common sub-accounts are matched on their "[code]-[name]" text, not on a code
                // alone.
                var sourceHojoCodeAndHojoNameText = SourceInformation.GetHojoCodeAndHojoNameText(sourceHojoUnionId);
                // An unknown union ID yields the empty text, which is reported as 0.
                if (string.IsNullOrEmpty(sourceHojoCodeAndHojoNameText))
                {
                    return 0;
                }

                // The target lookup returns the union ID of the first target sub-account with that
                // text, or 0 if none.
                return TargetInformation.GetHojoUnionId(sourceHojoCodeAndHojoNameText);
            }

            /// <summary>
            /// 勘定科目をコピー先データ領域の勘定科目IDに変換する
            /// </summary>
            /// <param name="sourceKmkId">コピー元の勘定科目ID</param>
            /// <returns>
            /// コピー先データ領域が持つ勘定科目ID
            /// </returns>
            private int GetKmkIdFromTargetDataArea(int sourceKmkId)
            {
                // Accounts are translated through their codes, and 0 means not found in either
                // area.
                string sourceKmkCode;
                if (!SourceInformation.KmkDictById.TryGetValue(sourceKmkId, out sourceKmkCode))
                {
                    return 0;
                }

                int kmkId;
                if (!TargetInformation.KmkDictByCode.TryGetValue(sourceKmkCode, out kmkId))
                {
                    return 0;
                }

                return kmkId;
            }

            /// <summary>
            /// 補助情報をコピー先データ領域の補助情報に変換する
            /// </summary>
            /// <param name="sourceHojoId">コピー元の補助情報</param>
            /// <returns>
            /// コピー先データ領域が持つ補助情報
            /// </returns>
            private int GetHojoIdFromTargetDataArea(int sourceHojoId)
            {
                // Sub-accounts are matched on "[sub-account code]-[account code]", so the same
                // code under different accounts stays distinct.
                var sourceHojoCodeAndKmkCodeText = SourceInformation.GetHojoCodeAndKmkCodeText(sourceHojoId);

                // An unknown sub-account yields the empty text, which is reported as 0.
                if (string.IsNullOrEmpty(sourceHojoCodeAndKmkCodeText))
                {
                    return 0;
                }

                BEHojo targetHojo;
                // The target dictionary holds only sub-accounts whose account code was found while
                // loading.
                if (!TargetInformation.HojoDictByHojoAndKmkCode.TryGetValue(sourceHojoCodeAndKmkCodeText, out targetHojo))
                {
                    return 0;
                }

                return targetHojo.Id;
            }

            /// <summary>
            /// データ領域で締日の開始終了日が一致するかをチェックを行う
            /// </summary>
            /// <returns>
            /// データ領域締日の開始終了が一致していればTrue、異なっていればFalse
            /// </returns>
            private bool IsSameAccRangeDate()
            {
                // Both the fiscal start and end dates must be equal; matching only one is not
                // enough to copy journal restriction dates.
                return SourceInformation.Comp.StartDate == TargetInformation.Comp.StartDate
                    && SourceInformation.Comp.EndDate == TargetInformation.Comp.EndDate;
            }

            /// <summary>
            /// 会計系領域ユーザーのコピーを行う
            /// </summary>
            /// <param name="targetUsers">追加・更新先に存在する領域ユーザーの一覧</param>
            /// <returns>
            /// コピーした会計系領域ユーザーの一覧
            /// </returns>
            public List<BEAccAreaUser> CopyAccAreaUsers(List<BECommonAreaUser> targetUsers)
            {
                // Builds the accounting rows to write for the given target users. Users without a
                // source counterpart are skipped, so the returned list can be shorter than the
                // input.
                var areaUsers = new List<BEAccAreaUser>();
                // Target users are matched to source users by user ID through the collation-aware
                // dictionary.
                targetUsers.ForEach(targetCommonUser =>
                {
                    BEAccAreaUser sourceAreaUser;
                    // A target user with no source user of the same user ID gets no row.
                    if (!m_SourceUserIdAreaUserDict.TryGetValue(targetCommonUser.UserId, out sourceAreaUser))
                    {
                        return;
                    }

                    // コピー先に会計系領域ユーザーがなければ新規に作成する
                    BEAccAreaUser result;
                    // An existing target row is reused and overwritten; otherwise a default row is
                    // built on the target's common department.
                    if (!TargetInformation.AccAreaUserDictById.TryGetValue(targetCommonUser.Id, out result))
                    {
                        // A null common department in the target makes the .Id access throw.
                        result = CreateAccAreaUserEntity(targetCommonUser, null, TargetInformation.CommonBu.Id);
                    }

                    // 一般設定
                    result.AlterRight = sourceAreaUser.AlterRight;
                    // Rights and ReserveAnnounce are copied in every copy, whether within the
                    // company or not.
                    result.ApprovalRight = sourceAreaUser.ApprovalRight;
                    result.JournalLockRight = sourceAreaUser.JournalLockRight;
                    result.ReserveAnnounce = sourceAreaUser.ReserveAnnounce;

                    // 会社内のコピーであれば、所属部門とマスターロックをコピーする
                    if (m_Condition.WithinCompany)
                    {
                        // Within the company the department is translated by code; a department
                        // missing in the target keeps the row's current department.
                        int buId = GetBuIdFromTargetDataArea(sourceAreaUser.BuId);
                        if (buId != 0)
                        {
                            result.BuId = buId;
                        }

                        // The set uses default reference equality, so it only guards against
                        // adding the same lock instance twice.
                        var copyMasterLocks = new HashSet<BEMasterLock>();
                        // Level 0 users get no master locks, matching the rule that responsible
                        // users cannot have them.
                        if (targetCommonUser.ProgramLevel != 0)
                        {
                            // The source lock objects are changed in place, so the source
                            // snapshot's locks hold target IDs after this loop.
                            sourceAreaUser.MasterLocks.ForEach(masterLock =>
                            {
                                // A lock is kept only if its single ID translates; a lock with
                                // neither ID set is dropped.
                                if (masterLock.LockBuId > 0)
                                {
                                    int lockBuId = GetBuIdFromTargetDataArea(masterLock.LockBuId);
                                    if (lockBuId == 0)
                                    {
                                        return;
                                    }
                                    masterLock.LockBuId = lockBuId;
                                }
                                else if (masterLock.LockKmkId > 0)
                                {
                                    int lockKmkId = GetKmkIdFromTargetDataArea(masterLock.LockKmkId);
                                    if (lockKmkId == 0)
                                    {
                                        return;
                                    }
                                    masterLock.LockKmkId = lockKmkId;
                                }
                                else
                                {
                                    // A lock with no positive department or account ID is not
                                    // copied.
                                    return;
                                }
                                // Only locks whose ID was translated reach this point.
                                copyMasterLocks.Add(masterLock);
                            });
                        }
                        // The list is assigned even when empty, so a copy within the company
                        // replaces all of the target's existing locks.
                        result.MasterLocks = copyMasterLocks.ToList();
                    }

                    // データ領域間で同じ日付設定であれば、入力制限をコピーする
                    if (IsSameAccRangeDate())
                    {
                        // Restriction dates are copied only when both areas share the same fiscal
                        // range; otherwise the row keeps its own or default dates.
                        result.JournalRestrictionStartDate = sourceAreaUser.JournalRestrictionStartDate;
                        result.JournalRestrictionEndDate = sourceAreaUser.JournalRestrictionEndDate;
                    }

                    // The row is added whether it was reused or newly built; the caller decides
                    // between update and insert.
                    areaUsers.Add(result);
                });

                // The returned rows are passed to BatchUpdate or BatchInsert by the copy plugin.
                return areaUsers;
            }

            /// <summary>
            /// 一覧条件出力の登録を行う
            /// </summary>
            /// <param name="targetUsers">コピー先にある領域ユーザーの情報</param>
            /// <param name="accAreaUserList">コピーした会計系領域ユーザー</param>
            /// <returns>
            /// 登録時に発生したエラーの情報
            /// </returns>
            public BusinessResult CopyListCondition(List<BECommonAreaUser> targetUsers, List<BEAccAreaUser> accAreaUserList)
            {
                // Copies list conditions for copies within the company only, and only when at
                // least one accounting row was written.
                var result = new BusinessResult();
                // Outside the company the list-condition lookups were never loaded, so returning
                // here also keeps them from being read.
                if (!m_Condition.WithinCompany || accAreaUserList.Count == 0)
                {
                    return result;
                }

                // どちらかが不備な場合は、一覧出力を除く必要がある
                bool needBuListCondition = CanCopyBuListCondition();
                // Each flag drops one condition type for all users when its masters are incomplete
                // in the target, rather than copying partial entries.
                bool needCommonHojoListCondition = CanCopyCommonHojoListCondition();

                // Conditions to create, target conditions to erase, and the user mapping are
                // gathered over all users, then written once.
                var createListConditionList = new List<BEListCondition>();
                var eraseListConditionList = new List<BEListCondition>();
                var areaUserInfoList = new List<AreaUserInfo>();

                // Only users that have a source counterpart with at least one condition are
                // processed.
                targetUsers.ForEach(
                      commonAreaUser =>
                      {
                          BEAccAreaUser sourceAccAreaUser;
                          // The lookup again matches by user ID through the source collation.
                          if (!m_SourceUserIdAreaUserDict.TryGetValue(commonAreaUser.UserId, out sourceAccAreaUser))
                          {
                              return;
                          }

                          // Source conditions are looked up by the source accounting Id, target
                          // conditions by the target user's Id.
                          var sourceListConditionList = SourceInformation.GetListCondntionList(sourceAccAreaUser.Id, needBuListCondition, needCommonHojoListCondition);
                          if (sourceListConditionList.Count == 0)
                          {
                              return;
                          }

                          // The target's own conditions are needed to find name clashes.
                          var targetListConditionList = TargetInformation.GetListCondntionList(commonAreaUser.Id, needBuListCondition, needCommonHojoListCondition);

                          // The mapping pairs the source user's Id with the target user combined
                          // with its freshly written accounting row.
                          areaUserInfoList.Add(new AreaUserInfo()
                          {
                              OrgId = sourceAccAreaUser.Id,
                              AreaUser = BEAreaUser.CreateBEAreaUser(
                                  commonAreaUser, accAreaUserList.Find(target => target.Id == commonAreaUser.Id))
                          });

                          // 出力情報のコピー
                          // PKが存在している場合は、コピーできないので、コピー先にある一覧条件を削除する
                          sourceListConditionList.ForEach(
                              listCondition =>
                              {
                                  // A target condition with the same Type and Name is a clash; it
                                  // is erased and then reused as the copy's base, so the copy
                                  // keeps its identity.
                                  var targetCondition = targetListConditionList.Find(
                                      target => listCondition.Type == target.Type && object.Equals(listCondition.Name, target.Name));
                                  // Clashing target conditions are erased first, because a
                                  // condition with the same key cannot be created beside them.
                                  if (targetCondition != null)
                                  {
                                      eraseListConditionList.Add(targetCondition);
                                  }

                                  // Every source condition is copied, whether or not a clash was
                                  // found.
                                  createListConditionList.Add(this.CreateCopyListCondition(targetCondition, listCondition));
                              });
                      });

                // Nothing is erased unless something will be created.
                if (createListConditionList.Count > 0)
                {
                    // 一覧条件出力、一覧条件出力パターンの削除
                    foreach (var entity in eraseListConditionList)
                    {
                        // Erasures go one by one through the list-condition component, and the
                        // first error stops the copy.
                        var deleteResult = BCFactory.Instance.CreateBCListCondition().Erase(entity);
                        if (deleteResult.Status == BusinessStatus.Error)
                        {
                            return deleteResult;
                        }
                    }

                    // 一覧条件出力、一覧条件出力パターンの登録
                    var createResult = BCFactory.Instance.CreateBCListConditionInternal().BatchCreate_Internal(
                        createListConditionList, areaUserInfoList);
                    // The batch create receives the user mapping along with the conditions, and
                    // its error is returned unchanged.
                    if (createResult.Status == BusinessStatus.Error)
                    {
                        return createResult;
                    }
                }

                return result;
            }

            /// <summary>
            /// 一覧条件出力が正しく、コピーが可能かチェックを行う
            /// </summary>
            /// <param name="targetEntity">
            /// コピー先にある一覧条件の情報
            /// </param>
            /// <param name="sourceEntity">
            /// コピー元にある一覧条件の情報
            /// </param>
            /// <returns>
            ///  コピー可能な一覧条件の情報
            /// </returns>
            private BEListCondition CreateCopyListCondition(BEListCondition targetEntity, BEListCondition sourceEntity)
            {
                // コピー先になければ新規で値を作る
                if (targetEntity == null)
                {
                    // With no clash, a new condition keyed by the source Type and Name is built.
                    targetEntity = new BEListCondition() 
                    { 
                        Type = sourceEntity.Type,
                        Name = sourceEntity.Name
                    };
                }

                // AreaUserId keeps the source user's Id, which is the OrgId recorded in the
                // mapping passed to BatchCreate_Internal alongside.
                targetEntity.AreaUserId = sourceEntity.AreaUserId;
                targetEntity.Count = sourceEntity.Count;

                // The set uses reference equality, so every translated entry is kept once.
                var copyListCondntionEntries = new HashSet<BEListConditionEntry>();
                // Source entries are changed in place when their IDs are translated.
                sourceEntity.ListConditionEntryList.ForEach(
                    entry =>
                    {
                        // Entries are translated by whichever ID is set: department, then
                        // department group, then common sub-account. An entry whose referenced
                        // master has no target match is dropped.
                        if (entry.EntryBuId > 0)
                        {
                            // 部門
                            int buId = GetBuIdFromTargetDataArea(entry.EntryBuId);
                            if (buId == 0)
                            {
                                return;
                            }
                            entry.EntryBuId = buId;
                        }
                        else if (entry.EntryBuGroupId > 0)
                        {
                            // 部門グループ
                            int buGroupId = GetBuGroupIdFromTargetDataArea(entry.EntryBuGroupId);
                            if (buGroupId == 0)
                            {
                                return;
                            }
                            entry.EntryBuGroupId = buGroupId;
                        }
                        else if (entry.EntryHojoUnionId > 0)
                        {
                            // 共通補助
                            var hojoUnionId = GetHojoUnionIdFromTargetDataArea(entry.EntryHojoUnionId);
                            if (hojoUnionId == 0)
                            {
                                return;
                            }
                            entry.EntryHojoUnionId = hojoUnionId;
                        }
                        // An entry with none of these IDs set is copied unchanged.
                        copyListCondntionEntries.Add(entry);
                    });

                // The entry list replaces whatever entries a reused target condition had.
                targetEntity.ListConditionEntryList = copyListCondntionEntries.ToList();

                return targetEntity;
            }
            /// <summary>
            /// 予約科目・補助をコピーを行う
            /// </summary>
            /// <param name="targetUsers">コピー先データベースにある領域ユーザー</param>
            /// <returns>
            /// コピー時に発生したエラーの情報
            /// </returns>
            public BusinessResult CopyReserveKmkHojo(List<BECommonAreaUser> targetUsers)
            {
                #region 予約科目補助のコピー不可
                // Reserve data is copied only within the company and only when every source
                // account and sub-account key exists in the target.
                var emptyResult = new BusinessResult();
                // Returning here leaves the target users' existing reserve data untouched.
                if (!m_Condition.WithinCompany || !IsCopiesReserveKmkHojo())
                {
                    return emptyResult;
                }
                #endregion

                #region 既存データがあれば削除
                // 予約科目補助の削除
                foreach (var userId in targetUsers.Select(target => target.Id).ToList())
                {
                    // Every target user's reserve data is erased, even for users with no source
                    // counterpart, and the first error stops the copy.
                    var listResult = BCFactory.Instance.CreateBCReserveKmkHojoInternal().EraseUser_Internal(userId);
                    if (listResult.Status == BusinessStatus.Error)
                    {
                        return listResult;
                    }
                }
                #endregion

                // 種類ごとにコピーする
                Array types = Enum.GetValues(typeof(ReserveKmkHojoType));
                // Each reserve type is copied separately in enum order, and the first error stops
                // the rest.
                foreach(ReserveKmkHojoType kind in types)
                {
                    BusinessResult result = this.CopyReserveKmkHojoCore(targetUsers, kind);
                    if(result.Status == BusinessStatus.Error)
                    {
                        return result;
                    }
                }

                return emptyResult;
            }
            
            /// <summary>
            /// Builds new reserve entries for one type from each matched source user, translating
            /// the reserved IDs, then writes them per user with BatchModify.
            /// </summary>
            private BusinessResult CopyReserveKmkHojoCore(List<BECommonAreaUser> targetUsers, ReserveKmkHojoType type)
            {
                #region コピーする対象のデータを作成する
                // All entries of this type for all users are collected first and grouped by user
                // afterwards.
                var reserveKmkHojoList = new List<BEReserveKmkHojo>();
                targetUsers.ForEach(
                    commonAreaUser =>
                    {
                        // コピー元の領域ユーザーが存在するかどうか
                        BEAccAreaUser sourceAccAreaUser;
                        // Users without a source counterpart get no entries of this type.
                        if (!m_SourceUserIdAreaUserDict.TryGetValue(commonAreaUser.UserId, out sourceAccAreaUser))
                        {
                            return;
                        }

                        // コピー元領域ユーザーが持つ予約科目・補助の情報を検索
                        var sourceReserveKmkHojoList = SourceInformation.GetReserveKmkHojoList(sourceAccAreaUser.Id, type);
                        // A source user with no entries of this type is skipped.
                        if (sourceReserveKmkHojoList.Count == 0)
                        {
                            return;
                        }
                        // コピー元領域ユーザーが持つ予約科目・補助情報をコピーできる状態まで変換する
                        sourceReserveKmkHojoList.ForEach(sourceEntity =>
                        {
                            // The copy takes the target user's Id and keeps the source name and
                            // order number.
                            var copyEntity = new BEReserveKmkHojo() { AreaUserId = commonAreaUser.Id, Name = sourceEntity.Name, OrderNumber = sourceEntity.OrderNumber };

                            // A set of ints removes duplicate IDs that map to the same target ID.
                            var reserveIdList = new HashSet<int>();
                            sourceEntity.ReserveIdList.ForEach(id =>
                            {
                                int reserveId = 0;
                                // General, HojoZan and BuZan hold account IDs, while Subsidiary
                                // holds sub-account IDs; any other type throws.
                                switch (type)
                                {
                                    case ReserveKmkHojoType.General:
                                        // 予約科目
                                    case ReserveKmkHojoType.HojoZan:
                                        // 補助残高
                                    case ReserveKmkHojoType.BuZan:
                                        // 部門残高
                                        reserveId = GetKmkIdFromTargetDataArea(id);
                                        break;
                                    // Subsidiary IDs are translated through the sub-account and
                                    // account code key.
                                    case ReserveKmkHojoType.Subsidiary:
                                        // 予約補助
                                        reserveId = GetHojoIdFromTargetDataArea(id);
                                        break;
                                    default:
                                        throw new TormetoArgumentException("type に不正な値が渡されました。");
                                }
                                // An ID that does not translate is dropped; the entry itself is
                                // still copied, possibly with an empty list.
                                if (reserveId == 0)
                                {
                                    return;
                                }

                                reserveIdList.Add(reserveId);
                            });
                            // The translated IDs replace the source list on the new entity.
                            copyEntity.ReserveIdList = reserveIdList.ToList();
                            reserveKmkHojoList.Add(copyEntity);
                        });
                    });
                #endregion

                #region コピー先に領域ユーザーごとに登録する
                // Entries are grouped by target user, so BatchModify receives all of one user's
                // entries of this type at once.
                foreach (var entities in reserveKmkHojoList.ToLookup(target => target.AreaUserId))
                {
                    // The first BatchModify error stops the remaining users.
                    var updateResult = BCFactory.Instance.CreateBCReserveKmkHojo().BatchModify(type, entities.ToList());
                    if (updateResult.Status == BusinessStatus.Error)
                    {
                        return updateResult;
                    }
                }
                #endregion
                
                // A new empty result signals success for this type.
                return new BusinessResult();
            }
        }

        /// <summary>
        /// コピー情報
        /// </summary>
        private class AreaUserCopyingInformation
        {
            /// <summary>
            /// キー用の書式文字列
            /// </summary>
            private readonly string m_KeyFormat = "[{0}]-[{1}]";

            /// <summary>
            /// 領域ユーザーIDをキーにした一覧条件の検索結果
            /// </summary>
            private ILookup<int, BEListCondition> m_ListConditionLookup;

            /// <summary>
            /// 領域ユーザーIDをキーにした予約科目の検索結果
            /// </summary>
            private ILookup<int, BEReserveKmkHojo> m_GeneralReserveKmkHojoLookup;

            /// <summary>
            /// 領域ユーザーIDをキーにした予約補助の検索結果
            /// </summary>
            private ILookup<int, BEReserveKmkHojo> m_SubsidiaryReserveKmkHojoLookup;

            /// <summary>
            /// 領域ユーザーIDをキーにした補助残高の検索結果
            /// </summary>
            private ILookup<int, BEReserveKmkHojo> m_HojoZanReserveKmkHojoLookup;

            /// <summary>
            /// 領域ユーザーIDをキーにした部門残高の検索結果
            /// </summary>
            private ILookup<int, BEReserveKmkHojo> m_BuZanReserveKmkHojoLookup;

            /// <summary>
            /// ユニオンIDをキーにしたの補助の検索結果
            /// </summary>
            private ILookup<int, BEHojo> m_HojoUnionIdLookup;

            /// <summary>
            /// コード+名称の文字列(データベースに保存されている文字列の結果)をキーにした補助の検索結果
            /// </summary>
            private ILookup<string, BEHojo> m_HojoCodeAndHojoNameLookup;
            
            /// <summary>
            /// 会計システム用の期首
            /// </summary>
            /// <remarks>
            /// このデータベースの管理会計の期首日を取得する
            /// </remarks>
            public BEComp Comp { get; private set; }

            /// <summary>
            /// 会計システム用の共有部門情報
            /// </summary>
            public BEBu CommonBu { get; private set; }

            /// <summary>
            /// コードをキーにした部門IDの辞書
            /// </summary>
            public Dictionary<string, int> BuDictByCode { get; private set; }

            /// <summary>
            /// 部門IDをキーにしたコードの辞書
            /// </summary>
            public Dictionary<int, string> BuDictById { get; private set; }

            /// <summary>
            /// コードをキーにした勘定科目IDの辞書
            /// </summary>
            public Dictionary<string, int> KmkDictByCode { get; private set; }

            /// <summary>
            /// 勘定科目IDをキーにしたコードの辞書
            /// </summary>
            public Dictionary<int, string> KmkDictById { get; private set; }

            /// <summary>
            /// 領域ユーザーIDをキーにした会計システム用の領域ユーザーの辞書
            /// </summary>
            public Dictionary<int, BEAccAreaUser> AccAreaUserDictById { get; private set; }

            /// <summary>
            /// 補助IDをキーにした補助の辞書
            /// </summary>
            public Dictionary<int, BEHojo> HojoDictById { get; private set; }

            /// <summary>
            /// 補助コード+勘定科目コードの文字列をキーにした補助の辞書
            /// </summary>
            public Dictionary<string, BEHojo> HojoDictByHojoAndKmkCode { get; private set; }

            /// <summary>
            /// コードをキーにした部門グループIDの辞書
            /// </summary>
            public Dictionary<string, int> BuGroupDictByCode { get; private set; }

            /// <summary>
            /// 部門グループIDをキーにしたコードの辞書
            /// </summary>
            public Dictionary<int, string> BuGroupDictById { get; private set; }
            
            /// <summary>
            /// コード+名称の文字列(データベースに保存されている文字列の結果)のコレクション
            /// </summary>
            /// <remarks>
            /// 一覧条件出力の共通補助の登録状態を確認するために使用する
            /// </remarks>
            public IEnumerable<string> HojoCodeAndHojoNameTextCollection
            {
                get
                {
                    // Codes, IDs and text keys of one area's masters are held here. Sub-account
                    // text keys use m_KeyFormat, so code "A01" with name "Cash" becomes
                    // "[A01]-[Cash]". This property lists each such key once.
                    return m_HojoCodeAndHojoNameLookup.Select(group => group.Key).Distinct();
                }
            }

            /// <summary>
            /// マスターの情報をロードする
            /// </summary>
            /// <param name="withinCompany">会社内はTrue、会社外がFalse</param>
            /// <returns>
            /// ロード時に発生したエラーの情報
            /// </returns>
            public BusinessResult LoadMasters(bool withinCompany)
            {
                // Comp loads first because LoadKmk needs its default attribute pattern.
                var compResult = this.LoadComp();
                if (compResult.Status == BusinessStatus.Error)
                {
                    return compResult;
                }

                // Departments load before the copy needs the common department and code maps.
                var buResult = this.LoadBu();
                if (buResult.Status == BusinessStatus.Error)
                {
                    return buResult;
                }

                // Accounts load before sub-accounts, because LoadHojo reads KmkDictById to build
                // its keys.
                var kmkResult = this.LoadKmk(this.Comp);
                if (kmkResult.Status == BusinessStatus.Error)
                {
                    return kmkResult;
                }

                // Sub-accounts load after accounts for that reason.
                var hojoResult = this.LoadHojo();
                if (hojoResult.Status == BusinessStatus.Error)
                {
                    return hojoResult;
                }

                // The accounting user rows load without a result check.
                this.LoadAccAreaUser();
                
                // Group, list-condition and reserve data load only for copies within the company;
                // otherwise their fields stay null, and the copy methods return early before
                // reading them.
                if (withinCompany)
                {
                    var buGroupResult = this.LoadBuGroup();
                    if (buGroupResult.Status == BusinessStatus.Error)
                    {
                        return buGroupResult;
                    }

                    var listResult = this.LoadListCondition();
                    if (listResult.Status == BusinessStatus.Error)
                    {
                        return listResult;
                    }

                    var kmkHojoResult = this.LoadReserveKmkHojo();
                    if (kmkHojoResult.Status == BusinessStatus.Error)
                    {
                        return kmkHojoResult;
                    }
                }

                // A new empty result means every step succeeded.
                return new BusinessResult();
            }

            /// <summary>
            /// 期首の情報をロードする
            /// </summary>
            /// <returns>
            /// ロード時に発生したエラーの情報
            /// </returns>
            private BusinessResult LoadComp()
            {
                // Comp is set only on a Completed status.
                var result = BCFactory.Instance.CreateBCComp().Get(false);
                if (result.Status == BusinessStatus.Completed)
                {
                    this.Comp = result.Target;
                }

                return result;
            }

            /// <summary>
            /// 部門の情報をロードする
            /// </summary>
            /// <returns>
            /// ロード時に発生したエラーの情報
            /// </returns>
            private BusinessResult LoadBu()
            {
                // All departments are read, and their maps are set only on a Completed status.
                var result = BCFactory.Instance.CreateBCBu().Find(null);
                if (result.Status == BusinessStatus.Completed)
                {
                    // 共通部門はDBに移行した時点で存在する
                    this.CommonBu = result.Target.Find(bu => bu.Deletable == false);

                    // ToDictionary throws if two departments share a code.
                    this.BuDictByCode = result.Target.ToDictionary(bu => bu.Code, bu => bu.Id);
                    this.BuDictById = result.Target.ToDictionary(bu => bu.Id, bu => bu.Code);
                }

                return result;
            }

            /// <summary>
            /// 勘定科目の情報をロードする
            /// </summary>
            /// <param name="comp">期首</param>
            /// <returns>
            /// ロード時に発生したエラーの情報
            /// </returns>
            private BusinessResult LoadKmk(BEComp comp)
            {
                // Accounts are read with the area's default attribute pattern, so the code maps
                // cover that pattern only.
                var result = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition() { Pattern = comp.DefaultKmkAttributePattern });
                if (result.Status == BusinessStatus.Completed)
                {
                    // Both maps throw on duplicate codes or IDs.
                    this.KmkDictByCode = result.Target.ToDictionary(kmk => kmk.Code, kmk => kmk.Id);
                    this.KmkDictById = result.Target.ToDictionary(kmk => kmk.Id, kmk => kmk.Code);
                }

                return result;
            }

            /// <summary>
            /// 補助の情報をロードする
            /// </summary>
            /// <returns>
            /// ロード時に発生したエラーの情報
            /// </returns>
            private BusinessResult LoadHojo()
            {
                // All sub-accounts are read, and the maps are set only on a Completed status.
                var result = BCFactory.Instance.CreateBCHojo().Find(null);
                if (result.Status == BusinessStatus.Completed)
                {
                    this.HojoDictById = result.Target.ToDictionary(hojo => hojo.Id);
                    // Several sub-accounts can share a union ID, so a lookup is used and the first
                    // one is taken when translating.
                    m_HojoUnionIdLookup = result.Target.ToLookup(hojo => hojo.HojoUnionId);
                    // The code and name text key can also be shared, so it is held as a lookup as
                    // well.
                    m_HojoCodeAndHojoNameLookup = result.Target.ToLookup(hojo => string.Format(m_KeyFormat, hojo.Code, hojo.Name));
                    this.HojoDictByHojoAndKmkCode = new Dictionary<string, BEHojo>();

                    result.Target.ForEach(hojo =>
                    {
                        string kmkCode;
                        // A sub-account whose account is not in KmkDictById is left out of
                        // HojoDictByHojoAndKmkCode.
                        if (this.KmkDictById.TryGetValue(hojo.KmkId, out kmkCode))
                        {
                            // Add throws if two sub-accounts produce the same "[sub-account
                            // code]-[account code]" key.
                            this.HojoDictByHojoAndKmkCode.Add(string.Format(m_KeyFormat, hojo.Code, kmkCode), hojo);
                        }
                    });
                }

                return result;
            }

            /// <summary>
            /// 会計系領域ユーザーの情報をロードする
            /// </summary>
            private void LoadAccAreaUser()
            {
                // All accounting user rows are read through the version-independent data access.
                var accArea = DAFactory.Instance.CreateDAAccAreaUser();
                var result = accArea.SelectWrapper(null);
                // The rows are keyed by Id; SetInformation indexes this dictionary by source user
                // Id.
                this.AccAreaUserDictById = result.ToDictionary(areaUser => areaUser.Id);
            }

            /// <summary>
            /// 部門グループの情報をロードする
            /// </summary>
            /// <returns>
            /// ロード時に発生したエラーの情報
            /// </returns>
            private BusinessResult LoadBuGroup()
            {
                // Groups are mapped by code in both directions on a Completed status.
                var result = BCFactory.Instance.CreateBCBuGroup().Find(null);
                if (result.Status == BusinessStatus.Completed)
                {
                    this.BuGroupDictByCode = result.Target.ToDictionary(buGroup => buGroup.Code, buGroup => buGroup.Id);
                    this.BuGroupDictById = result.Target.ToDictionary(buGroup => buGroup.Id, buGroup => buGroup.Code);
                }

                return result;
            }

            /// <summary>
            /// 一覧条件の情報をロードする
            /// </summary>
            /// <returns>
            /// ロード時に発生したエラーの情報
            /// </returns>
            private BusinessResult LoadListCondition()
            {
                // List conditions are grouped by the area user who owns them.
                var result = BCFactory.Instance.CreateBCListCondition().Find(null);
                if (result.Status == BusinessStatus.Completed)
                {
                    // 作成者毎の一覧条件
                    m_ListConditionLookup = result.Target.ToLookup(listCondition => listCondition.AreaUserId);
                }

                return result;
            }

            /// <summary>
            /// 予約科目・補助の情報をロードする
            /// </summary>
            /// <returns>
            /// ロード時に発生したエラーの情報
            /// </returns>
            private BusinessResult LoadReserveKmkHojo()
            {
                // One query is made per enum value, and its result goes into the matching lookup.
                foreach (ReserveKmkHojoType type in Enum.GetValues(typeof(ReserveKmkHojoType)))
                {
                    // Any error stops loading, and the lookups for the remaining types stay null.
                    var result = BCFactory.Instance.CreateBCReserveKmkHojo().Find(type, null);
                    if (result.Status == BusinessStatus.Error)
                    {
                        return result;
                    }

                    // Each type has its own lookup; GetReserveKmkHojoList uses the same switch to
                    // read them back.
                    switch (type)
                    {
                        case ReserveKmkHojoType.General:
                            m_GeneralReserveKmkHojoLookup = result.Target.ToLookup(reserveKmkHojo => reserveKmkHojo.AreaUserId);
                            break;
                        case ReserveKmkHojoType.HojoZan:
                            m_HojoZanReserveKmkHojoLookup = result.Target.ToLookup(reserveKmkHojo => reserveKmkHojo.AreaUserId);
                            break;
                        case ReserveKmkHojoType.Subsidiary:
                            m_SubsidiaryReserveKmkHojoLookup = result.Target.ToLookup(reserveKmkHojo => reserveKmkHojo.AreaUserId);
                            break;
                        case ReserveKmkHojoType.BuZan:
                            m_BuZanReserveKmkHojoLookup = result.Target.ToLookup(reserveKmkHojo => reserveKmkHojo.AreaUserId);
                            break;
                        default:
                            // An enum value without a lookup throws instead of being ignored.
                            throw new TormetoException("想定していない ReserveKmkHojoType が存在します。");
                    }
                }

                return new BusinessResult();
            }

            /// <summary>
            /// ログオンユーザーのデータベースが使っている照合順序を取得する
            /// </summary>
            /// <returns>
            /// 照合順序
            /// </returns>
            public BusinessResult<DatabaseCollationType> GetCollation()
            {
                // The copy plugin calls this only for the source snapshot, while the session is
                // switched to the source area.
                return BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);
            }

            /// <summary>
            /// 補助の存在をチェックを行う
            /// </summary>
            /// <param name="hojoCodeAndHojoNameText">
            /// 区切り文字付き補助コード、補助コード+名称、補助コードであらわされる文字列
            /// </param>
            /// <returns>
            /// データベースに存在していればTrue、存在していなければFalse
            /// </returns>
            public bool ExistsHojo(string hojoCodeAndHojoNameText)
            {
                // Contains on the lookup tests whether any sub-account has that text key.
                return m_HojoCodeAndHojoNameLookup.Contains(hojoCodeAndHojoNameText);
            }

            /// <summary>
            /// ユニオンIDをDBに保存されている文字列に変換する
            /// </summary>
            /// <param name="hojoUnionId">ユニオンID</param>
            /// <returns>
            /// ユニオンIDに基づく区切り文字付き補助コード、補助コード＋補助名称、補助コードであらわされる文字列
            /// </returns>
            public string GetHojoCodeAndHojoNameText(int hojoUnionId)
            {
                // An unknown union ID yields the empty string, which callers read as "no match".
                if (!m_HojoUnionIdLookup.Contains(hojoUnionId))
                {
                    return string.Empty;
                }

                // The first sub-account of the union is taken when several share it.
                BEHojo hojo = m_HojoUnionIdLookup[hojoUnionId].FirstOrDefault();
                if (hojo == null)
                {
                    return string.Empty;
                }

                return string.Format(m_KeyFormat, hojo.Code, hojo.Name);
            }

            /// <summary>
            /// DBに保存されている補助の文字列をユニオンIDに変換する
            /// </summary>
            /// <param name="hojoCodeAndNameText">
            /// 区切り文字付き補助コード、補助コード＋補助名称、補助コードであらわされる文字列
            /// </param>
            /// <returns>
            /// 区切り文字付き補助コード、補助コード＋補助名称、補助コードであらわされる文字列に基づくユニオンID
            /// </returns>
            public int GetHojoUnionId(string hojoCodeAndNameText)
            {
                // An unknown text key yields 0.
                if (!m_HojoCodeAndHojoNameLookup.Contains(hojoCodeAndNameText))
                {
                    return 0;
                }

                BEHojo hojo = m_HojoCodeAndHojoNameLookup[hojoCodeAndNameText].FirstOrDefault();
                if (hojo == null)
                {
                    return 0;
                }

                return hojo.HojoUnionId;
            }

            /// <summary>
            /// 補助IDをDBに保存されている区切り付きの補助+勘定科目コードの文字列に変換する
            /// </summary>
            /// <param name="hojoId">補助ID</param>
            /// <returns>
            /// 区切り付きの補助+勘定科目コードであらわされる文字列
            /// </returns>
            public string GetHojoCodeAndKmkCodeText(int hojoId)
            {
                BEHojo hojo;
                // An unknown sub-account Id yields the empty string.
                if (!this.HojoDictById.TryGetValue(hojoId, out hojo))
                {
                    return string.Empty;
                }

                string kmkCode;
                // If the account is missing, kmkCode stays null and the key becomes "[code]-[]",
                // which never matches a target key because such sub-accounts were left out of
                // HojoDictByHojoAndKmkCode.
                this.KmkDictById.TryGetValue(hojo.KmkId, out kmkCode);

                return string.Format(m_KeyFormat, hojo.Code, kmkCode);
            }

            /// <summary>
            /// 作成者が持っている一覧条件出力の情報を取得する
            /// </summary>
            /// <param name="areaUserId">領域ユーザーID</param>
            /// <param name="needBuListCondition">一覧条件出力更新時に登録できるかどうか(対象データ領域に登録ができるかどうか)</param>
            /// <param name="needCommonHojoList">一覧条件出時に登録できるかどうか(対象データ領域に登録ができるかどうか)</param>
            /// <returns>
            /// 取得した一覧条件の情報
            /// </returns>
            /// <remarks>
            /// needBuListCondition・needCommonHojoList が両方 False の場合は一覧条件が存在していても結果に含まれない
            /// </remarks>
            public List<BEListCondition> GetListCondntionList(int areaUserId, bool needBuListCondition, bool needCommonHojoList)
            {
                var result = new List<BEListCondition>();

                // A user with no conditions gets an empty list. The lookup exists only for
                // snapshots loaded within the company.
                if (m_ListConditionLookup.Contains(areaUserId))
                {
                    result.AddRange(m_ListConditionLookup[areaUserId].ToList());

                    // When a flag is false, every condition of that type is removed; with both
                    // false, only conditions of other types remain.
                    if (!needBuListCondition)
                    {
                        result.RemoveAll(target => target.Type == ListConditionType.Bu);
                    }

                    if (!needCommonHojoList)
                    {
                        result.RemoveAll(target => target.Type == ListConditionType.CommonHojo);
                    }
                }

                return result;
            }

            /// <summary>
            /// 作成者が持っている予約科目・補助の情報を取得する
            /// </summary>
            /// <param name="areaUserId">
            /// 領域ユーザーID
            /// </param>
            /// <param name="type">
            /// 予約科目・補助情報の種類
            /// </param>
            /// <returns>
            /// 取得した予約科目・補助の情報
            /// </returns>
            public List<BEReserveKmkHojo> GetReserveKmkHojoList(int areaUserId, ReserveKmkHojoType type)
            {
                var resultList = new List<BEReserveKmkHojo>();

                // The switch picks the lookup loaded for that type, and an absent user gives an
                // empty list.
                switch (type)
                {
                    case ReserveKmkHojoType.General:
                        // 予約科目
                        if (m_GeneralReserveKmkHojoLookup.Contains(areaUserId))
                        {
                            resultList.AddRange(m_GeneralReserveKmkHojoLookup[areaUserId].ToList());
                        }
                        break;
                    case ReserveKmkHojoType.HojoZan:
                        // 補助残高
                        if (m_HojoZanReserveKmkHojoLookup.Contains(areaUserId))
                        {
                            resultList.AddRange(m_HojoZanReserveKmkHojoLookup[areaUserId].ToList());
                        }
                        break;
                    case ReserveKmkHojoType.Subsidiary:
                        // 予約補助
                        if (m_SubsidiaryReserveKmkHojoLookup.Contains(areaUserId))
                        {
                            resultList.AddRange(m_SubsidiaryReserveKmkHojoLookup[areaUserId].ToList());
                        }
                        break;
                    case ReserveKmkHojoType.BuZan:
                        // 部門残高
                        if (m_BuZanReserveKmkHojoLookup.Contains(areaUserId))
                        {
                            resultList.AddRange(m_BuZanReserveKmkHojoLookup[areaUserId].ToList());
                        }
                        break;
                    default:
                        throw new TormetoException("想定していない ReserveKmkHojoType が存在します。");
                }

                return resultList;
            }
        }
        #endregion

        #region 定数

        /// <summary>
        /// These names are compared with the Constraint property of the database exceptions to
        /// choose a business error; any other name is rethrown.
        /// </summary>
        internal static class DbConstraints
        {
            #region 領域ユーザー

            /// <summary>
            /// Keys of the accounting area-user table.
            /// </summary>
            public const string PK_AccAreaUser = "PK_AccAreaUser";
            public const string FK_AccAreaUser_Id = "FK_AccAreaUser_Id";
            public const string FK_AccAreaUser_BuId = "FK_AccAreaUser_BuId";

            #endregion

            #region マスタ
            /// <summary>
            /// Keys of the master-lock rows saved with each accounting area user.
            /// </summary>
            public const string UK_MasterLock_AreaUserId_LockKmkId_LockBuId = "UK_MasterLock_AreaUserId_LockKmkId_LockBuId";
            public const string FK_MasterLock_LockKmkId = "FK_MasterLock_LockKmkId";
            public const string FK_MasterLock_LockBuId = "FK_MasterLock_LockBuId";
            public const string FK_MasterLock_AreaUserId = "FK_MasterLock_AreaUserId";
            #endregion
        }

        #endregion

        #region 制約

        /// <summary>
        /// ユーザーの状態が有効条件かどうかをチェックする。
        /// </summary>
        internal class ExceptionConstraintUserStateAvailable : IBusinessConstraint
        {
            /// <summary>
            /// ユーザーの状態チェック
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns></returns>
            public void Check(BCMethodContext methodContext)
            {
                // Used only for safe creates: a new area user must be Available, and anything else
                // throws with Warning severity.
                if (((BEAreaUser)methodContext.Target).Status != AreaUserStatus.Available)
                {
                    throw new TormetoBCException(
                        "領域ユーザーの登録時は、状態区分に [有効] を指定してください。",
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// マスターロック情報が条件かどうかをチェックする。
        /// </summary>
        internal class ExceptionConstraintMasterLockId : IBusinessConstraint
        {
            /// <summary>
            /// ロックする勘定科目IDとロックする部門IDの指定チェック
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns></returns>
            public void Check(BCMethodContext methodContext)
            {
                // Each lock must name exactly one master. For example, (department 0, account 0)
                // and (department 3, account 5) are rejected, while (department 3, account 0) is
                // accepted.
                foreach (BEMasterLock masterLock in ((BEAreaUser)methodContext.Target).MasterLocks)
                {
                    if ((masterLock.LockBuId == 0 && masterLock.LockKmkId == 0) ||
                        (masterLock.LockBuId != 0 && masterLock.LockKmkId != 0))
                    {
                        throw new TormetoBCException("マスターロックの内容に誤りがあります。"
                            + Environment.NewLine
                            + "ロックする勘定科目IDとロックする部門IDのどちらか一方を指定してください。",
                            EventLogEntryType.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// ユーザーIDの変更のチェック
        /// </summary>
        internal class ExceptionConstraintChangeId : IBusinessConstraint
        {
            /// <summary>
            /// ユーザーIDの変更をチェックする
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns></returns>
            public void Check(BCMethodContext methodContext)
            {
                // 事前条件
                var target = (BEAreaUser)methodContext.Target;
                // Source is loaded only when missing. If the record cannot be found, this check is
                // skipped and existence is left to other constraints.
                if (methodContext.Source == null && methodContext.Retrieve(target.Id, false) == false)
                {
                    return;
                }
                // From here Source is the stored record, either given by the caller or loaded by
                // Retrieve.
                var source = (BEAreaUser)methodContext.Source;

                // メインの処理
                if (target.UserId != source.UserId)
                {
                    throw new TormetoBCException(
                        "更新時はユーザーIDを変更できません。",
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 状態の変更のチェック
        /// </summary>
        internal class ExceptionConstraintChangeDeleted : IBusinessConstraint
        {
            /// <summary>
            /// 状態の変更をチェックする
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns></returns>
            public void Check(BCMethodContext methodContext)
            {
                // 事前条件
                var target = (BEAreaUser)methodContext.Target;
                // The same preconditions as ExceptionConstraintChangeId apply; Source is loaded
                // only when missing.
                if (methodContext.Source == null && methodContext.Retrieve(target.Id, false) == false)
                {
                    return;
                }
                var source = (BEAreaUser)methodContext.Source;

                // メインの処理
                if (target.Status != source.Status)
                {
                    throw new TormetoBCException(
                        "更新時は状態区分を変更できません。",
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// システムユーザーデータ同期チェック
        /// </summary>
        internal class ConstraintSysUserConsistency : IBusinessConstraint
        {
            /// <summary>
            /// システムユーザーデータ同期チェック
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns></returns>
            public void Check(BCMethodContext methodContext)
            {
                // 事前条件
                BCAreaUserMethodContext testContext = (BCAreaUserMethodContext)methodContext;
                // The system user is loaded only when not already given; if it cannot be found,
                // this check is skipped.
                if (testContext.SysUserSource == null &&
                    testContext.RetrieveSysUser() == false)
                {
                    return;
                }

                // メイン処理
                if (((BEAreaUser)methodContext.Target).NameCache != testContext.SysUserSource.Name ||
                    ((BEAreaUser)methodContext.Target).ShortNameCache != testContext.SysUserSource.ShortName ||
                    ((BEAreaUser)methodContext.Target).AppCertifyCache != testContext.SysUserSource.AppCertify)
                {
                    // Any difference in name, short name or certification records error "301"
                    // instead of throwing, so the caller is asked to refresh.
                    methodContext.SetConstraintError(
                        "301",
                        "領域ユーザーとシステムユーザーの設定が異なります。"
                        + Environment.NewLine
                        + "他のユーザーによって変更された可能性があるため [最新の情報に更新] を実行してください。");
                }
            }
        }

        /// <summary>
        /// ユーザーの職責(①)が条件かどうかをチェックします。
        /// </summary>
        internal class ExceptionConstraintUserInCharge1 : IBusinessConstraint
        {
            /// <summary>
            /// ユーザーの職責(①)が条件かどうかをチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns></returns>
            public void Check(BCMethodContext methodContext)
            {
                // Only level 0 users are checked; other levels may hold any rights.
                BEAreaUser areaUser = (BEAreaUser)methodContext.Target;
                // A level 0 user must have Original alter rights, approval Level9 and the journal
                // lock right; every failing item is named.
                if (areaUser.ProgramLevel == 0)
                {
                    string exceptionElementMessage = string.Empty;
                    //仕訳変更・削除権
                    if (areaUser.AlterRight != AlterRight.Original)
                    {
                        exceptionElementMessage += "仕訳変更・削除権";
                    }
                    //承認権レベル
                    if (areaUser.ApprovalRight != ApprovalLevel.Level9)
                    {
                        // Items are joined with "、". For example, a missing alter right and a
                        // missing journal lock right give "仕訳変更・削除権、仕訳締切権".
                        if (!string.IsNullOrEmpty(exceptionElementMessage))
                        {
                            exceptionElementMessage += "、";
                        }
                        exceptionElementMessage += "承認権";
                    }
                    //仕訳締切権
                    if (!areaUser.JournalLockRight)
                    {
                        if (!string.IsNullOrEmpty(exceptionElementMessage))
                        {
                            exceptionElementMessage += "、";
                        }
                        exceptionElementMessage += "仕訳締切権";
                    }

                    //エラーメッセージ
                    if (!string.IsNullOrEmpty(exceptionElementMessage))
                    {
                        // All failing rights are reported in one Warning exception that names the
                        // user ID and cached name.
                        throw new TormetoBCException(string.Format(
                                "領域ユーザー '{0} {1}' は [責任者] に設定されています。"
                                + System.Environment.NewLine
                                + "{2}の設定を確認してください。",
                                areaUser.UserId, areaUser.NameCache, exceptionElementMessage),
                            EventLogEntryType.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// ユーザーの職責(②)が条件かどうかをチェックします。
        /// </summary>
        internal class ExceptionConstraintUserInCharge2 : IBusinessConstraint
        {
            /// <summary>
            /// ユーザーの職責(②)が条件かどうかをチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns></returns>
            public void Check(BCMethodContext methodContext)
            {
                BEAreaUser areaUser = (BEAreaUser)methodContext.Target;
                // Any master lock on a level 0 user is rejected, whatever its type.
                if (areaUser.ProgramLevel == 0 && areaUser.MasterLocks.Count > 0)
                {
                    throw new TormetoBCException(string.Format(
                            "領域ユーザー '{0} {1}' は [責任者] に設定されています。"
                            + System.Environment.NewLine
                            + "マスターロックは設定できません。",
                                areaUser.UserId, areaUser.NameCache),
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// システム共通管理のシステムユーザーマスターが"システム管理者(区分値 1)"かをチェックします。
        /// </summary>
        internal class ConstraintEraseAdminSysUser : IBusinessConstraint
        {
            /// <summary>
            /// システム共通管理のシステムユーザーマスターが"システム管理者(区分値 1)"かをチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns></returns>
            public void Check(BCMethodContext methodContext)
            {
                // 事前条件
                BCAreaUserMethodContext testContext = (BCAreaUserMethodContext)methodContext;
                // The system user is loaded when not given, and the check is skipped if it cannot
                // be found.
                if (testContext.SysUserSource == null && !testContext.RetrieveSysUser())
                {
                    return;
                }

                // メインの処理
                if (testContext.SysUserSource.AppUserLevel == SystemUserLevel.Administrator)
                {
                    // Source was loaded by ConstraintExist, which runs before this constraint in
                    // Erase, and supplies the name used in the message.
                    BEAreaUser areaUser = (BEAreaUser)testContext.Source;
                    methodContext.SetConstraintError(
                        "509",
                        string.Format(
                            "領域ユーザー '{0} {1}' は共通システムユーザーで管理者に設定されています。"
                            + Environment.NewLine + "管理者は削除できません。",
                            areaUser.UserId, areaUser.NameCache));
                }
            }
        }

        /// <summary>
        /// マスターロック情報のロックタイプが条件かどうかをチェックする。
        /// </summary>
        internal class ExceptionConstraintLockType : IBusinessConstraint
        {
            /// <summary>
            /// ロックタイプのチェック
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns></returns>
            public void Check(BCMethodContext methodContext)
            {
                // None entries are rejected, because absence from the list already means "not
                // locked".
                if (((BEAreaUser)methodContext.Target).MasterLocks.Exists(
                        targetLock => targetLock.LockType == MasterLockType.None))
                {
                    // A None lock type throws with Warning severity before anything is written.
                    throw new TormetoBCException(
                        "マスターロックのロックタイプが [ロックなし] に設定されているため、登録できません。",
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// マスターロック情報の勘定科目ID、部門IDの組み合わせが重複していないかのチェック
        /// </summary>
        internal class ExceptionConstraintKmkBuUnique : IBusinessConstraint
        {
            #region フィールド(private)
            /// <summary>
            /// エラーメッセージ
            /// </summary>
            private const string ErrorMessage =
                "マスターロックに勘定科目ID、部門IDの組み合わせが同じものが設定されています。";

            #endregion

            #region IBusinessConstraint メンバー

            /// <summary>
            /// マスターロックの勘定科目ID、部門IDの組み合わせの重複をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns></returns>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // A target that is not an area user skips this check.
                BEAreaUser areaUser = methodContext.Target as BEAreaUser;
                if (areaUser == null)
                {
                    return;
                }

                // ハッシュテーブルの登録でエラーを検証する
                HashSet<BEMasterLock> test = new HashSet<BEMasterLock>(new MasterLockComparer());
                // HashSet.Add returns false for an equal pair under MasterLockComparer. Lock type
                // is ignored, so account 5 Locked and account 5 RefLock count as duplicates.
                bool result = areaUser.MasterLocks.Exists(
                        masterLock => !test.Add(masterLock));

                // The first duplicate found throws with Warning severity.
                if (result)
                {
                    throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
                }
            }

            #endregion
        }

        /// <summary>
        /// 前年度の領域データベースが設定されているかチェックを行う
        /// </summary>
        internal class ExceptionConstraintAreaUserPreviousArea : IBusinessConstraint
        {
            /// <summary>
            /// エラーメッセージ
            /// </summary>
            private const string ErrorMessage =
                "前年度領域が設定されていないため、前年度のデータは取得できません。";

            #region IBusinessConstraint メンバー

            /// <summary>
            /// 前年度領域が設定されているかチェックを行う
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns></returns>
            public void Check(BCMethodContext methodContext)
            {
                // Only the area-user context can load Comp, so any other context skips the check.
                var context = methodContext as BCAreaUserMethodContext;
                if (context == null)
                {
                    return;
                }

                // If Comp cannot be retrieved, this check is skipped.
                if (!context.RetrieveComp())
                {
                    return;
                }
                // An empty or null previous area name throws, which stops FindPrevious before the
                // database switch.
                if (string.IsNullOrEmpty(context.Comp.PreviousAreaName))
                {
                    throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
                }
            }

            #endregion
        }
        #endregion

        #region クラス

        /// <summary>
        /// マスターロック情報の比較クラス
        /// </summary>
        internal class MasterLockComparer : IEqualityComparer<BEMasterLock>
        {
            /// <summary>
            /// 等価設定。
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            public bool Equals(BEMasterLock x, BEMasterLock y)
            {
                // Two locks are equal when both IDs match; LockType is not compared.
                return (x.LockBuId == y.LockBuId && x.LockKmkId == y.LockKmkId);
            }

            /// <summary>
            /// ハッシュコード取得。
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public int GetHashCode(BEMasterLock obj)
            {
                // The hash XORs the two IDs. For example, (3, 5) and (5, 3) both hash to 6 but are
                // unequal, so they only share a bucket.
                return obj.LockBuId.GetHashCode() ^ obj.LockKmkId.GetHashCode();
            }
        }
        #endregion
    }
}
