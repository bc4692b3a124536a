/*
 * Reads and changes BEKmk records for the BCKmk business component. Every public method follows
 * the same pattern: it wraps a new result in a BCKmkMethodContext, registers constraint objects,
 * runs CheckConstraints and returns at once when the Status is Error. Only after that does it
 * reach the data layer through DAFactory's DAKmk. Find and GetCount point the shared BPContext at
 * the previous-year database and restore it in a finally block. The code-changing methods lock the
 * record through a constraint and call context.Unlock only on their success path. They also fill
 * the @OldCode, @OldName and @Code placeholders used by their OperationLogEntry templates.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;
namespace TORMETO.Acc.BusinessComponent
{
    public partial class BCKmk : System.ContextBoundObject, IBCKmkInternal, IBCKmk
    {
        /// <summary>
        /// Find runs in its own RequiresNew transaction. The three constraints validate the
        /// condition and the previous-year area before any database switch happens, so a rejected
        /// condition never changes the connection.
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "050900")]
        [TransactionSupport(
               TransactionMode.RequiresNew
             )]
        public BusinessEntityResult<List<BEKmk>> Find(BEKmkCondition beCondition)
        {
            BusinessEntityResult<List<BEKmk>> result = new BusinessEntityResult<List<BEKmk>>();
            BCKmkMethodContext context = new BCKmkMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_Find;
            context.Constraints.Add(new ExceptionConstraintConditionSpec());
            context.Constraints.Add(new ExceptionConstraintKmkPreviousArea());
            context.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.Condition));
            // CheckConstraints hands back the result object, now carrying any constraint error, so
            // the local result is replaced before its Status is tested.
            result = context.CheckConstraints() as BusinessEntityResult<List<BEKmk>>;
            if (result.Status == BusinessStatus.Error) return result;

            BPContext bpContext = CallContextAccessor.GetBPContext();
            // The switch sits outside the try, and the finally tests the same condition. Each
            // ChangeDatabase is therefore paired with exactly one ChangeBackDatabase.
            if (beCondition != null && beCondition.AreaType == AreaType.Previous)
            {
                //前年度指定の場合はデータベースを変更しておく必要がある。
                bpContext.ChangeDatabase(context.Comp.PreviousAreaName);
            }
            try
            {
                // A null condition becomes a default BEKmkCondition. A non-null one is the
                // caller's own object, so the Pattern written below is visible to the caller
                // afterwards.
                BEKmkCondition condition = beCondition ?? new BEKmkCondition();
                if (condition.Pattern == 0)
                {
                    //前年度取得時は先に企業情報を現年度から更新しておく
                    if (condition.AreaType == AreaType.Previous)
                    {
                        // Setting Comp to null stops RetrieveComp from reusing any Comp the
                        // context already holds, so it is fetched again while the previous-year
                        // database is active.
                        context.Comp = null;
                    }
                    // The return is inside the try, so the finally still restores the database.
                    // Target stays unset in that case.
                    if (!context.RetrieveComp()) return result;
                    //指定パターンが0のときは標準科目属性パターンを取得しなおす
                    condition.Pattern = context.Comp.DefaultKmkAttributePattern;
                }
                // For example, a Pattern of 0 with a DefaultKmkAttributePattern of 2 queries with
                // pattern 2. Any non-zero Pattern is passed through unchanged.
                List<BEKmk> beKmkList = DAFactory.Instance.CreateDAKmk().SelectJoinKmk(condition);
                // Master locks are loaded only if the context has none yet. A failed load returns
                // without a Target. Otherwise CheckMasterLock is applied to the whole fetched
                // list.
                if (context.MasterLocks == null && !context.RetrieveMasterLocks()) return result;
                context.CheckMasterLock(beKmkList);

                result.Target = beKmkList;
            }
            finally
            {
                // This runs on normal completion, on the early returns above and when the data
                // layer throws, so later calls never stay on the previous-year database.
                if (beCondition != null && beCondition.AreaType == AreaType.Previous)
                {
                    //データベースを戻しておく。
                    bpContext.ChangeBackDatabase();
                }
            }
            return result;
        }

        /// <summary>
        /// Get uses the ambient Required transaction. When forUpdate is true, ConstraintBeginLock
        /// is registered first, so the lock is taken before the existence check runs.
        /// </summary>
        [MethodException(ExceptionVerbType.Get, ErrCode = ErrCode + "060900")]
        [TransactionSupport(
           TransactionMode.Required
         )]
        public BusinessEntityWithLockResult<BEKmk> Get(int Id, int pattern, bool forUpdate)
        {
            #region 初期処理
            BusinessEntityWithLockResult<BEKmk> result = new BusinessEntityWithLockResult<BEKmk>();
            BCKmkMethodContext context = new BCKmkMethodContext(result);
            context.TargetId = Id;
            context.TargetPattern = pattern;
            context.MethodCode = MethodCode_Get;
            if (forUpdate)
            {
                context.Constraints.Add(new ConstraintBeginLock());
            }
            // After the constraints pass, the method reads the record from context.Source below,
            // so it depends on the constraint run having populated Source.
            context.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
            result = context.CheckConstraints() as BusinessEntityWithLockResult<BEKmk>;
            if (result.Status == BusinessStatus.Error) return result;
            #endregion

            // Source is cast directly, and the same instance is returned as Target.
            BEKmk beKmk = (BEKmk)context.Source;

            if (context.MasterLocks == null && !context.RetrieveMasterLocks()) return result;
            context.CheckMasterLock(beKmk);

            result.Target = beKmk;
            #region 後処理
            // The context's ExclusiveRecord is copied into the result so the caller gets the lock
            // information gathered during the constraint run.
            result.ExclusiveRecord = context.ExclusiveRecord;
            #endregion
            return result;
        }

        /// <summary>
        /// GetCount checks only the condition spec, with no previous-area constraints, before it
        /// possibly switches databases.
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "070900")]
        [TransactionSupport(
             TransactionMode.RequiresNew
           )]
        public BusinessIntResult GetCount(BEKmkCondition beCondition)
        {
            BusinessIntResult result = new BusinessIntResult();
            BCKmkMethodContext context = new BCKmkMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_GetCount;
            context.Constraints.Add(new ExceptionConstraintConditionSpec());
            result = context.CheckConstraints() as BusinessIntResult;
            if (result.Status == BusinessStatus.Error) return result;
            // Like Find, this count switches to the previous-year database when asked and fills in
            // the default pattern when pattern 0 is given.
            BPContext bpContext = CallContextAccessor.GetBPContext();
            if (beCondition != null && beCondition.AreaType == AreaType.Previous)
            {
                // PreviousAreaName needs Comp, so Comp is loaded here if it is missing. A failure
                // returns before the try, and at that point no switch has happened that would need
                // undoing.
                if (context.Comp == null && !context.RetrieveComp()) return result;
                bpContext.ChangeDatabase(context.Comp.PreviousAreaName);
            }
            try
            {
                BEKmkCondition condition = beCondition ?? new BEKmkCondition();
                if (condition.Pattern == 0)
                {
                    if (condition.AreaType == AreaType.Previous)
                    {
                        // Comp is cleared again so the default pattern below is read after the
                        // switch, in the same way as in Find.
                        context.Comp = null;
                    }
                    if (!context.RetrieveComp()) return result;
                    condition.Pattern = context.Comp.DefaultKmkAttributePattern;
                }
                // The count uses the same resolved condition that Find would use, so the two stay
                // consistent for the same input.
                int count = DAFactory.Instance.CreateDAKmk().SelectCountJoinKmk(condition);
                result.BusinessValue = count;
            }
            finally
            {
                if (beCondition != null && beCondition.AreaType == AreaType.Previous)
                {
                    bpContext.ChangeBackDatabase();
                }
            }
            return result;
        }

        /// <summary>
        /// The constraints run in order: null, spec, lock, existence, update check, then two
        /// code-length checks. As a result, length rules are checked only once the record is locked
        /// and known to exist.
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "040900")]
        [OperationLogEntry(OperationLogType.Modify, "勘定科目[@OldCode @OldName]を[@Code]にコード変更")]
        [TransactionSupport(
             TransactionMode.Required
           )]
        public BusinessEntityResult<BEKmk> ChangeCode(BEKmk beKmk)
        {
            #region 初期処理
            BusinessEntityResult<BEKmk> result = new BusinessEntityResult<BEKmk>();
            BCKmkMethodContext context = new BCKmkMethodContext(result);
            context.Target = beKmk;
            context.MethodCode = MethodCode_ChangeCode;
            context.Constraints.Add(new ExceptionConstraintNotNull());
            context.Constraints.Add(new ExceptionConstraintSpec());
            context.Constraints.Add(new ConstraintBeginLock());
            context.Constraints.Add(new ConstraintExist(true, "003",
                ErrorMessageConstraint.GetNotExistMessage3(BCKmk.Info, beKmk)));
            context.Constraints.Add(new ConstraintUpdate("004",
                ErrorMessageConstraint.GetUpdateMessage3(BCKmk.Info, beKmk)));
            context.Constraints.Add(new ExceptionConstraintKmkCodeLength());
            context.Constraints.Add(new ExceptionConstraintKmkCodeNumberCodeLength());
            result = context.CheckConstraints() as BusinessEntityResult<BEKmk>;
            if (result.Status == BusinessStatus.Error) return result;
            #endregion

            #region データベースアクセス
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // The collation of the current database is fetched so that the comparison below
            // follows that database's string-equality rules.
            DatabaseCollationType dbCollation = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(
                bpContext.DatabaseName).BusinessValue;
            // targetKmk is the stored record as it was before the change, and it is used both for
            // the extended-code rule and for the old values in the log.
            BEKmk targetKmk = context.Source as BEKmk;
            // 拡張コードと入力コードが一致していた場合は、拡張コードを入力コードと同じにする
            if (StringTool.Equals(targetKmk.Code, targetKmk.ExtendedCode, dbCollation))
            {
                // For example, stored Code "100" with ExtendedCode "100" and a new Code "200"
                // gives ExtendedCode "200". A stored ExtendedCode of "A100" would be kept instead.
                // The caller's beKmk is modified either way.
                beKmk.ExtendedCode = beKmk.Code;
            }
            else
            {
                beKmk.ExtendedCode = targetKmk.ExtendedCode;
            }
            // 勘定科目マスタの更新
            int outRecords = 0;
            try
            {
                // マスタの存在チェックはチェックしているので、ここでは存在チェックしない
                result.Target = DAFactory.Instance.CreateDAKmk().ChangeCode(beKmk, out outRecords);
              
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique errConstraint = null;
                // Two named unique constraints are mapped to error codes 001 and 008. Any other
                // key violation is rethrown with its original stack.
                switch (ex.Constraint)
                {
                    case "UK_Kmk_Code_IncomeType":
                        errConstraint = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beKmk));
                        break;

                    // 勘定科目拡張コード（拡張コード/区分）一意制約
                    case "UK_Kmk_ExtendedCode_IncomeType":
                        errConstraint = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, beKmk.ExtendedCode));
                        break;
                    default:
                        throw;
                }
                // The error is returned through the context so that the result carries the
                // unique-constraint message instead of an exception.
                return context.SetConstraintError(errConstraint) as BusinessEntityResult<BEKmk>;
            }
            #endregion

            #region コード変更前区分
            // The log entry pairs the new values from beKmk with the old values from the stored
            // record. Both parent codes are left empty.
            TORMETO.Acc.BusinessEntity.BEMasterLog entityLog = new BEMasterLog
            {
                Kind = MasterLogKind.Operation,
                Type = MasterLogType.Kmk_code_change,
                NewCode = beKmk.Code,
                NewName = beKmk.Name,
                NewFormalName = beKmk.FormalName,
                NewParentCode = String.Empty,
                OldCode = targetKmk.Code,
                OldName = targetKmk.Name,
                OldFormalName = targetKmk.FormalName,
                OldParentCode = String.Empty
            };
            #endregion
            List<BEMasterLog> listLog = new List<BEMasterLog> { entityLog };

            BusinessResult errRetCod = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(
                                            listLog,
                                            true);
            if (errRetCod.Status == BusinessStatus.Error)
            {
                // Only the part of the master-log error code after its first eight characters is
                // passed on. String.Substring throws when the code is shorter than eight
                // characters.
                context.SetConstraintError(errRetCod.ErrorCode.Substring(8), errRetCod.ErrorMessage);  //エラーコードを修正する
                result.InnerResult = errRetCod;
                // Target is cleared so that, on this error path, the caller receives the inner
                // error rather than the changed record.
                result.Target = null;
                return result;
            }

            #region 後処理
            //メモリクリア
            context.Unlock();

            // 操作ログサマリの登録
            bpContext.SetOpLogSummary("@OldCode", ((BEKmk)context.Source).Code);
            // context.Source still holds the record from before the change, so @OldCode and
            // @OldName receive the previous code and name.
            bpContext.SetOpLogSummary("@OldName", ((BEKmk)context.Source).Name);
            bpContext.SetOpLogSummary("@Code", beKmk.Code);
            #endregion
            return result;
        }

        /// <summary>
        /// ChangeExtendedCode repeats ChangeCode's locking, existence and update checks but has no
        /// code-length checks. It touches only the extended code, so only the extended-code unique
        /// constraint is mapped.
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "041900")]
        [OperationLogEntry(OperationLogType.Modify, "勘定科目[@OldCode @OldName]を[@Code]に拡張コード変更")]
        [TransactionSupport(
             TransactionMode.Required
           )]
        public BusinessEntityResult<BEKmk> ChangeExtendedCode(BEKmk beKmk)
        {
            #region 初期処理
            BusinessEntityResult<BEKmk> result = new BusinessEntityResult<BEKmk>();
            BCKmkMethodContext context = new BCKmkMethodContext(result);
            context.Target = beKmk;
            context.MethodCode = MethodCode_ChangeExtendedCode;
            context.Constraints.Add(new ExceptionConstraintNotNull());
            context.Constraints.Add(new ExceptionConstraintSpec());
            context.Constraints.Add(new ConstraintBeginLock());
            context.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beKmk)));
            context.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beKmk)));
            result = context.CheckConstraints() as BusinessEntityResult<BEKmk>;
            if (result.Status == BusinessStatus.Error) return result;
            #endregion

            #region データベースアクセス
            try
            {
                int outRecords = 0;
                // The data layer receives beKmk.Clone() rather than beKmk.
                result.Target = DAFactory.Instance.CreateDAKmk().ChangeExtendedCode(beKmk.Clone(), out outRecords);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique errConstraint = null;
                switch (ex.Constraint)
                {
                    // 勘定科目拡張コード（拡張コード/区分）一意制約
                    case "UK_Kmk_ExtendedCode_IncomeType":
                        errConstraint = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, beKmk.ExtendedCode));
                        break;
                    default:
                        throw;
                }
                return context.SetConstraintError(errConstraint) as BusinessEntityResult<BEKmk>;
            }
            #endregion

            #region 後処理
            //メモリクリア
            context.Unlock();

            // 操作ログサマリの登録
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // Here the log placeholders take extended codes: the stored one for @OldCode and the
            // requested one for @Code.
            bpContext.SetOpLogSummary("@OldCode", ((BEKmk)context.Source).ExtendedCode);
            bpContext.SetOpLogSummary("@OldName", ((BEKmk)context.Source).Name);
            bpContext.SetOpLogSummary("@Code", beKmk.ExtendedCode);
            #endregion
            return result;
        }

        /// <summary>
        /// Because this is an explicit interface implementation, it can only be called through
        /// IBCKmkInternal. It locks all records through ConstraintBeginAllLocks, and it adds
        /// ConstraintCanUpdateUseMode only when useMode is false.
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "901900")]
        [TransactionSupport(TransactionMode.RequiresNew)]
        AccBusinessEntityResult<List<BEKmk>> IBCKmkInternal.UpdateUseMode_Internal(bool useMode)
        {
            #region 初期処理
            AccBusinessEntityResult<List<BEKmk>> result = new AccBusinessEntityResult<List<BEKmk>>();
            BCKmkMethodContext context = new BCKmkMethodContext(result);
            context.MethodCode = MethodCode_UpdateUseMode;
            context.Constraints.Add(new ConstraintBeginAllLocks());
            //使用停止不可のときは使用停止更新不可
            if (useMode == false)
            {
                context.Constraints.Add(new ConstraintCanUpdateUseMode());
            }

            result = context.CheckConstraints() as AccBusinessEntityResult<List<BEKmk>>;
            if (result.Status == BusinessStatus.Error)
            {
                // On a constraint error, the user holding the lock is copied into the result so
                // the caller can report who blocks the update.
                result.ExclusiveLockUser = context.ExclusiveLockUser;
                return result;
            }
            #endregion

            // RetrieveUpdateUseModeTarget fills UpdateUseModeTargetList. When it fails, the method
            // returns with no Target.
            if (!context.RetrieveUpdateUseModeTarget()) return result;
            #region データベースアクセス
            //使用状態の更新
            DAKmk daKmk = DAFactory.Instance.CreateDAKmk();
            List<BEKmk> beKmkList = context.UpdateUseModeTargetList;
            // Every target is given the requested mode in memory first, and the whole list is then
            // written in a single batch call.
            beKmkList.ForEach(delegate(BEKmk item)
            {
                item.UseMode = useMode;
            });

            List<BEKmk> updated = new List<BEKmk>();
            int outRecords = 0;
            updated = daKmk.BatchUpdateUseMode(beKmkList, out outRecords);
            #endregion
            #region 後処理
            // The batch call's returned list becomes the result. The in-memory list that was
            // edited above is not returned.
            result.Target = updated;

            //メモリクリア
            context.Unlock();
            #endregion
            return result;
        }

        /// <summary>
        /// 指定した勘定科目リストの消費税分類を更新処理します。
        /// メソッドの成否は、セットした BusinessResult のプロパティを確認してください。
        /// </summary>
        /// <param name="beKmkList"></param>
        /// <returns></returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "511900")]
        [TransactionSupport(
             TransactionMode.Required
           )]
        public BusinessEntityResult<List<BEKmk>> ModifyTaxCategory(List<BEKmk> beKmkList)
        {
            #region 初期処理
            // The constraints check that the list is non-null, that each item meets its spec, that
            // every id is already locked (AllIdLocked), and that each record exists and can be
            // updated.
            BusinessEntityResult<List<BEKmk>> result = new BusinessEntityResult<List<BEKmk>>();
            BCKmkMethodContext context = new BCKmkMethodContext(result);
            context.Targets = beKmkList;
            context.MethodCode = MethodCode_ModifyTaxCategory;
            context.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEKmk>());
            context.Constraints.Add(new ExceptionConstraintCollectionSpec<BEKmk>());
            context.Constraints.Add(new ExceptionConstraintLocked()
            {
                AllIdLocked = true
            });
            context.Constraints.Add(new ConstraintKmkListExist());
            context.Constraints.Add(new ConstraintKmkListUpdate());
            result = context.CheckConstraints() as BusinessEntityResult<List<BEKmk>>;
            if (result.Status == BusinessStatus.Error) return result;
            #endregion

            // 消費税終了ファイル存在チェック
            AccBusinessEntityResult<BETaxInfo> results = BCFactory.Instance.CreateBCTaxInfoInternal().ModifyTaxCategory_Internal(BETaxInfo.GyousyuType.BA);
            if (results.Status == BusinessStatus.Error)
            {
                // When the tax info call fails, error 002 is set with a lock message that names
                // the user from results.ExclusiveLockUser, and the inner result is attached.
                context.SetConstraintError("002",
                    ErrorMessageConstraint.GetLockMessage4(
                    "消費税申告書設定項目"
                    , BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(results.ExclusiveLockUser)
                    , Info
                    , "変更"));
                result.InnerResult = results;
                return result;
            }
            

            #region データベースアクセス
            List<BEKmk> updated = new List<BEKmk>();
            int outRecords = 0;
            // Unlike the other batch call, this one passes outRecords by ref. The list it returns
            // becomes Target.
            updated = DAFactory.Instance.CreateDAKmk().BatchUpdateTaxCategory(beKmkList, ref outRecords);
            #endregion

            result.Target = updated;
            return result;
        }
    }
}
