/*
 * Registers, modifies, erases, finds, reads, counts and recodes allocation patterns, and repairs
 * them after referenced master data changes. Each public entry method builds a
 * BCAllocationPatternMethodContext around a fresh result object and adds constraint objects to it.
 * It calls CheckConstraints, returns early when the status is Error, and only then reaches data
 * access through DAFactory. Create, Modify and Erase pass only a null check themselves and
 * delegate to a private Core method on a new instance, where the full rule set, master lookups and
 * lock checks run. Database duplicate-key and foreign-key exceptions are caught, matched by
 * constraint name, and turned into constraint errors "001", "010" or "007"; any other constraint
 * name is rethrown. The nested constraint classes each inspect the single pattern in
 * methodContext.Target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 配賦パターンビジネスコンポーネントです。
    /// </summary>
    [ExceptionContext(BCAllocationPattern.Info, BCAllocationPattern.ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    [OperationLogContext]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class BCAllocationPattern : ContextBoundObject, IBCAllocationPatternInternal, IBCAllocationPattern
    {
        #region 定数の宣言

        /// <summary>
        /// Used as the entity label in every error message and operation log text built here, and
        /// as the ExceptionContext info.
        /// </summary>
        internal const string Info = "配賦パターン";
        internal const string ErrCode = "BCALP";
        /// <summary>
        /// Appended to each method code to form the MethodException error code, for example
        /// MethodCode_Create + ExpErrCode gives "BCALP010900".
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Each code is assigned to methodContext.MethodCode by the matching method, and each is
        /// eight characters long, which is what the Substring(8) calls on returned error codes rely
        /// on.
        /// </summary>
        private const string MethodCode_Create = "BCALP010";
        private const string MethodCode_BatchCreate = "BCALP601";
        private const string MethodCode_Modify = "BCALP020";
        private const string MethodCode_ModifyEntry = "BCALP510";
        private const string MethodCode_Erase = "BCALP030";
        private const string MethodCode_Find = "BCALP050";
        private const string MethodCode_FindHeader = "BCALP054";
        private const string MethodCode_Get = "BCALP060";
        private const string MethodCode_GetCount = "BCALP070";
        private const string MethodCode_ChangeCode = "BCALP040";
        private const string MethodCode_ContainsMaster = "BCALP914";
        private const string MethodCode_ContainsCRKmk = "BCALP915";
        private const string MethodCode_UpdateAnnual = "BCALP951";

        #endregion

        #region IBCAllocationPattern メンバ

        /// <summary>
        /// 配賦パターンを登録します。
        /// </summary>
        /// <param name="beAllocationPattern">登録する配賦パターンのBEを指定します。</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEAllocationPattern> Create(BEAllocationPattern beAllocationPattern)
        {
            //Parameterが不正な場合、ExceptionをCatchしResultの "002" でReturnする
            BusinessEntityResult<BEAllocationPattern> result = new BusinessEntityResult<BEAllocationPattern>();
            // The context is built over result, so constraint failures are recorded on the same
            // result type that the method returns.
            BCAllocationPatternMethodContext methodContext = new BCAllocationPatternMethodContext(result);
            methodContext.Target = beAllocationPattern;
            methodContext.MethodCode = MethodCode_Create;
            //引数Null
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // CheckConstraints hands back the context's result typed as a base result, so the
            // as-cast restores the entity result type before its Status is read.
            result = methodContext.CheckConstraints() as BusinessEntityResult<BEAllocationPattern>;
            // Only the null rule runs here; every content rule is left to CreateCore.
            if (result.Status == BusinessStatus.Error) return result;

            //登録する。
            result = new BCAllocationPattern().CreateCore(beAllocationPattern, false);
            return result;
        }

        /// <summary>
        /// 配賦パターンを一括作成します。
        /// </summary>
        /// <param name="beAllocationPatternList">登録する配賦パターンのBEを指定します。</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEAllocationPattern>> IBCAllocationPatternInternal.BatchCreate_Internal(List<BEAllocationPattern> beAllocationPatternList)
        {
            // Parameterの検証
            BusinessEntityResult<List<BEAllocationPattern>> result = new BusinessEntityResult<List<BEAllocationPattern>>();
            // Targets rather than Target is set, because the collection constraint inspects the
            // whole list.
            BCAllocationPatternMethodContext methodContext = new BCAllocationPatternMethodContext(result);
            methodContext.Targets = beAllocationPatternList;
            methodContext.MethodCode = MethodCode_BatchCreate;

            // 引数Null
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEAllocationPattern>());
            // On failure the result that was handed to the context is returned, not the value that
            // CheckConstraints returned.
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error) return result;

            // 登録
            result = new BCAllocationPattern().BatchCreateCore(beAllocationPatternList);
            if (result.Status == BusinessStatus.Error)
            {
                // 外部メソッドのエラーコードはBC以下のエラーコードになるように変更する。
                methodContext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                return result;
            }

            return result;
        }

        /// <summary>
        /// 配賦パターンを登録します。
        /// </summary>
        /// <param name="beAllocationPattern">登録する配賦パターンのBEを指定します。</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Create, Info + "[@Code @Name]を作成", ForceTarget = true)]
        private BusinessEntityResult<BEAllocationPattern> CreateCore(BEAllocationPattern beAllocationPattern, bool batchCreate)
        {
            #region 引数事前処理

            // Destination line numbers are assigned before any check or insert; the
            // AllocationDestination unique key caught below includes LineNumber.
            beAllocationPattern.SetDestinationLineNumber();

            #endregion

            #region 制約チェック

            //Parameterが不正な場合、ExceptionをCatchしResultの "002" でReturnする
            BusinessEntityResult<BEAllocationPattern> result = new BusinessEntityResult<BEAllocationPattern>();
            // One context serves both the constraint run and the error mapping in the catch
            // blocks, so SetConstraintError reports under MethodCode_Create.
            BCAllocationPatternMethodContext methodContext = new BCAllocationPatternMethodContext(result);
            methodContext.Target = beAllocationPattern;
            methodContext.MethodCode = MethodCode_Create;

            //引数Null
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // The spec rule runs right after the null rule, so the rules that follow can read the
            // pattern's fields.
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            //複数引数制約
            methodContext.Constraints.Add(new ExceptionConstraintMultiBuId());

            // 紐付き登録前チェック
            methodContext.Constraints.Add(new ExceptionConstraintNoAllocationPatternEntry());
            methodContext.Constraints.Add(new ExceptionConstraintTooAllocationPatternEntry());

            // 登録前チェック
            methodContext.Constraints.Add(new ExceptionConstraintNoAllocationPatternKmk());
            methodContext.Constraints.Add(new ExceptionConstraintNoAllocationPatternGroupType());
            methodContext.Constraints.Add(new ExceptionConstraintAllocationSourceUnique());

            // Requires a calculated-item id when the basis uses a calculated item.
            methodContext.Constraints.Add(new ExceptionConstraintNotAllocationPatternCalculatedItem());

            // The pair of rules forbids the department basis under manual mode and requires an
            // allocation basis id whenever the department basis is chosen.
            methodContext.Constraints.Add(new ExceptionConstraintAllocationModeAndAllocationBasis());
            methodContext.Constraints.Add(new ExceptionConstraintNotAllocationPatternAllocationBasis());

            // Only single registration loads master data and adds the lock and combination checks;
            // BatchCreateCore does neither.
            if (!batchCreate)
            {
                // デットロック回避のために勘定科目、実績計算項目、配賦基準は最後の処理としてロックを行う。
                if (methodContext.Comp == null && !methodContext.RetrieveComp()
                    || methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(beAllocationPattern)
                    || methodContext.AllocationCalculatedItemDictionary == null && !methodContext.RetrieveAllocationCalculatedItem(new List<BEAllocationPattern> { beAllocationPattern })
                    || methodContext.AllocationBasisDictionary == null && !methodContext.RetrieveAllocationBasis(new List<BEAllocationPattern> { beAllocationPattern }))
                {
                    // The error recorded by the failed Retrieve call is copied onto result,
                    // because that call wrote it to methodContext.BusinessResult.
                    result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
                    return result;
                }

                // Added after all rule checks, as the comment above asks, so the lock-related
                // check comes last. The sub-account check reads the hojo lookup it loads itself.
                methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
                methodContext.Constraints.Add(new ConstraintExistHojoCombinationAllocation());
            }

            // The whole list runs here. Any rule that throws TormetoBCException surfaces as an
            // error status on result.
            result = methodContext.CheckConstraints() as BusinessEntityResult<BEAllocationPattern>;
            if (result.Status == BusinessStatus.Error) return result;

            #endregion

            #region 登録

            try
            {
                //DAの呼び出し
                var beAllocationPatternList = DAFactory.Instance.CreateDAAllocationPattern().BatchInsertWrapper(new List<BEAllocationPattern> { beAllocationPattern });
                result.Target = beAllocationPatternList[0];
            }
            catch (DuplicateKeyConstraintException ex)
            {
                IBusinessConstraintError constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.UK_AllocationPattern_Code:
                        constraintError = new ConstraintUnique("001"
                            , ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beAllocationPattern));
                        break;

                    case DbConstraints.UK_AllocationSource_AllocationPatternId_BuId_KmkId_HojoId:
                    case DbConstraints.UK_AllocationDestination_AllocationPatternId_AllocationSourceId_LineNumber:
                        constraintError = new ConstraintUnique("010"
                            , ErrorMessageConstraint.GetUniqueIdMessage2(Info));
                        break;

                    default:
                        // A bare throw rethrows any other unique violation with its original
                        // stack, leaving it to the MethodException handling on this method.
                        throw;
                }

                return methodContext.SetConstraintError(constraintError) as BusinessEntityResult<BEAllocationPattern>;
            }
            catch (ReferenceConstraintException ex)
            {
                IBusinessConstraintError constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.FK_AllocationDestination_BuId:
                    case DbConstraints.FK_AllocationSource_BuId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationPattern, "部門"));
                        break;

                    case DbConstraints.FK_AllocationDestination_KmkId:
                    case DbConstraints.FK_AllocationPattern_KmkId:
                    case DbConstraints.FK_AllocationSource_KmkId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationPattern, "勘定科目"));
                        break;

                    case DbConstraints.FK_AllocationDestination_HojoId:
                    case DbConstraints.FK_AllocationSource_HojoId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationPattern, "補助科目"));
                        break;

                    case DbConstraints.FK_AllocationPattern_AllocationCalculatedItemId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationPattern, "実績計算項目"));
                        break;

                    case DbConstraints.FK_AllocationPattern_AllocationBasisId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationPattern, "配賦基準"));
                        break;

                    default:
                        throw;
                }

                // SetConstraintError returns the context's result with the error applied. Like the
                // duplicate branch, it returns before the operation log step.
                return methodContext.SetConstraintError(constraintError) as BusinessEntityResult<BEAllocationPattern>;
            }
            #endregion

            #region 引数事後処理

            // In batch mode no log summary is written. Otherwise the Code and Name fill the @Code
            // and @Name placeholders in this method's OperationLogEntry text.
            if (!batchCreate)
            {
                //オペレーションログ詳細の作成
                BPContext bpContext = CallContextAccessor.GetBPContext();
                bpContext.SetOpLogSummary("@Code", beAllocationPattern.Code);
                bpContext.SetOpLogSummary("@Name", beAllocationPattern.Name);
            }

            #endregion

            return result;
        }

        /// <summary>
        /// 配賦パターンを一括作成します。
        /// </summary>
        /// <param name="beAllocationPatternList">登録する配賦パターンのBEを指定します。</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        private BusinessEntityResult<List<BEAllocationPattern>> BatchCreateCore(List<BEAllocationPattern> beAllocationPatternList)
        {
            #region 引数事前処理

            // Line numbers are assigned for every pattern before any validation, the same
            // precondition as in CreateCore.
            beAllocationPatternList.ForEach(item => item.SetDestinationLineNumber());

            #endregion

            #region 制約チェック（ 要素 Null、Spec チェック）

            BusinessEntityResult<List<BEAllocationPattern>> result = new BusinessEntityResult<List<BEAllocationPattern>>();
            BCAllocationPatternMethodContext methodContext = new BCAllocationPatternMethodContext(result);
            methodContext.Targets = beAllocationPatternList;
            methodContext.MethodCode = MethodCode_BatchCreate;

            // The collection rule runs alone first, so the per-item rules below never see a null
            // list.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEAllocationPattern>());
            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BEAllocationPattern>>;

            if (result.Status == BusinessStatus.Error) return result;

            // Clearing removes the collection rule so it is not repeated for every item when the
            // per-item set runs in the loop below.
            methodContext.Constraints.Clear();
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // The per-item rules match CreateCore's, but no master lookups, input-lock check or
            // sub-account combination check are added here.
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            //複数引数制約
            methodContext.Constraints.Add(new ExceptionConstraintMultiBuId());

            // 紐付き登録前チェック
            methodContext.Constraints.Add(new ExceptionConstraintNoAllocationPatternEntry());
            methodContext.Constraints.Add(new ExceptionConstraintTooAllocationPatternEntry());

            // 登録前チェック
            methodContext.Constraints.Add(new ExceptionConstraintNoAllocationPatternKmk());
            methodContext.Constraints.Add(new ExceptionConstraintNoAllocationPatternGroupType());
            methodContext.Constraints.Add(new ExceptionConstraintAllocationSourceUnique());

            methodContext.Constraints.Add(new ExceptionConstraintNotAllocationPatternCalculatedItem());

            methodContext.Constraints.Add(new ExceptionConstraintAllocationModeAndAllocationBasis());
            methodContext.Constraints.Add(new ExceptionConstraintNotAllocationPatternAllocationBasis());

            // Exists reuses one context and swaps Target for each pattern before running the
            // rules. It stops at the first failing pattern and returns that result, so later
            // patterns are never checked. For example, if items 1 and 3 both fail, only item 1's
            // error is reported.
            if (beAllocationPatternList.Exists(pattern =>
            {
                methodContext.Target = pattern;
                result = methodContext.CheckConstraints() as BusinessEntityResult<List<BEAllocationPattern>>;
                if (result.Status == BusinessStatus.Error)
                {
                    return true;
                }
                return false;
            })) return result;

            #endregion

            #region 登録

            try
            {
                //DAの呼び出し
                result.Target = DAFactory.Instance.CreateDAAllocationPattern().BatchInsertWrapper(beAllocationPatternList);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                IBusinessConstraintError constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.UK_AllocationPattern_Code:
                        // The batch message names the operation (一括作成, batch creation) rather than
                        // a pattern, since the exception does not say which item collided.
                        constraintError = new ConstraintUnique("001"
                            , ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
                        break;

                    case DbConstraints.UK_AllocationSource_AllocationPatternId_BuId_KmkId_HojoId:
                    case DbConstraints.UK_AllocationDestination_AllocationPatternId_AllocationSourceId_LineNumber:
                        constraintError = new ConstraintUnique("010"
                            , ErrorMessageConstraint.GetUniqueIdMessage2(Info));
                        break;

                    default:
                        // Unknown unique constraints are rethrown unchanged.
                        throw;
                }

                return methodContext.SetConstraintError(constraintError) as BusinessEntityResult<List<BEAllocationPattern>>;
            }
            catch (ReferenceConstraintException ex)
            {
                IBusinessConstraintError constraintError = null;

                switch (ex.Constraint)
                {
                    case DbConstraints.FK_AllocationDestination_BuId:
                    case DbConstraints.FK_AllocationSource_BuId:
                        // The batch variant uses the message form without a pattern argument; the
                        // missing master kind is still named.
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
                        break;

                    case DbConstraints.FK_AllocationDestination_KmkId:
                    case DbConstraints.FK_AllocationPattern_KmkId:
                    case DbConstraints.FK_AllocationSource_KmkId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
                        break;

                    case DbConstraints.FK_AllocationDestination_HojoId:
                    case DbConstraints.FK_AllocationSource_HojoId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
                        break;

                    case DbConstraints.FK_AllocationPattern_AllocationCalculatedItemId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "実績計算項目"));
                        break;

                    case DbConstraints.FK_AllocationPattern_AllocationBasisId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "配賦基準"));
                        break;

                    default:
                        // Unknown foreign keys are rethrown unchanged.
                        throw;
                }

                return methodContext.SetConstraintError(constraintError) as BusinessEntityResult<List<BEAllocationPattern>>;
            }

            #endregion

            return result;
        }

        /// <summary>
        /// 配賦パターンを修正します。
        /// </summary>
        /// <param name="beAllocationPattern">修正する配賦パターンのBEを指定します。</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEAllocationPattern> Modify(BEAllocationPattern beAllocationPattern)
        {
            //Parameterが不正な場合、ExceptionをCatchしResultの "002" でReturnする
            BusinessEntityResult<BEAllocationPattern> result = new BusinessEntityResult<BEAllocationPattern>();
            BCAllocationPatternMethodContext methodContext = new BCAllocationPatternMethodContext(result);
            methodContext.Target = beAllocationPattern;
            methodContext.MethodCode = MethodCode_Modify;
            //引数Null
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // Only the null rule runs here; the full rule set runs inside ModifyCore.
            result = methodContext.CheckConstraints() as BusinessEntityResult<BEAllocationPattern>;
            if (result.Status == BusinessStatus.Error) return result;
            //修正する。
            return new BCAllocationPattern().ModifyCore(beAllocationPattern, true);
        }

        /// <summary>
        /// 配賦パターンの紐付き修正を行う。
        /// </summary>
        /// <param name="entryItemType">修正対象の項目種別を指定します。</param>
        /// <param name="idList">修正対象のIDリストを指定します。</param>
        /// <param name="denial">部門指定禁止F</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyEntry + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        AccBusinessResult IBCAllocationPatternInternal.ModifyEntry_Internal(EntryItemType entryItemType, List<int> idList, bool denial)
        {
            // Starts as a success result; it stays one when there is nothing to do.
            AccBusinessResult result = new AccBusinessResult();

            // A null or empty id list returns immediately, without any reference update or
            // cleanup.
            if (idList == null || idList.Count == 0)
            {
                return result;
            }

            // Created before the dispatch so the same instance can run the cleanup after a
            // successful reference update.
            DAAllocationPattern da = DAFactory.Instance.CreateDAAllocationPattern();

            switch (entryItemType)
            {
                case EntryItemType.Kmk:
                    // Each case repairs patterns that reference the changed master type and
                    // returns its own result.
                    result = this.ModifyEntryRefKmk(idList);
                    break;
                case EntryItemType.Hojo:
                    result = this.ModifyEntryRefHojo(idList);
                    break;
                case EntryItemType.Bu:
                    // The department case uses only the first id; any further ids in the list are
                    // ignored.
                    result = this.ModifyEntryRefBu(idList[0], denial);
                    break;
                case EntryItemType.AllocationCalculatedItem:
                    result = this.ModifyEntryRefAllocationCalculatedItem(idList);
                    break;
                case EntryItemType.AllocationBasis:
                    result = this.ModifyEntryRefAllocationBasis(idList);
                    break;
                default:
                    // An entry type outside the five handled kinds throws before any cleanup runs.
                    throw new TormetoException();
            }

            // If the reference repair failed, DeleteNotExistsEntryPattern is not called.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Runs only after the type-specific update returned success.
            da.DeleteNotExistsEntryPattern();

            return result;
        }

        /// <summary>
        /// 勘定科目の紐付き修正を実行する。
        /// </summary>
        /// <param name="idList">修正対象の勘定科目IDリスト</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyEntry + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        private AccBusinessResult ModifyEntryRefKmk(List<int> idList)
        {
            // Each failure below maps the inner code to its three-character suffix and keeps the
            // inner result for the caller.
            AccBusinessResult result = new AccBusinessResult();

            // Loads every calculated item (null condition) so their entry lists can be trimmed in
            // memory against the account ids.
            BusinessEntityResult<List<BEAllocationCalculatedItem>> allocationCalculatedItemResult
                = BCFactory.Instance.CreateBCAllocationCalculatedItem().Find(null);
            if (allocationCalculatedItemResult.Status == BusinessStatus.Error)
            {
                // Substring(8, 3) takes the three characters after the eight-character method
                // code; for an inner code "XXXXXXXX054" it yields "054".
                result.SetErrorInfo(allocationCalculatedItemResult.ErrorCode.Substring(8, 3)
                    , allocationCalculatedItemResult.ErrorMessage);
                result.InnerResult = allocationCalculatedItemResult;
                return result;
            }

            // Every allocation basis is loaded as well, to find bases tied to the accounts being
            // removed.
            BusinessEntityResult<List<BEAllocationBasis>> allocationBasisResult
                = BCFactory.Instance.CreateBCAllocationBasis().Find(null);
            if (allocationBasisResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(allocationBasisResult.ErrorCode.Substring(8, 3)
                    , allocationBasisResult.ErrorMessage);
                result.InnerResult = allocationBasisResult;
                return result;
            }

            // 削除対象になる科目実績計算項目と対応する配賦基準を求めておく。
            HashSet<int> kmkIdHashSet = new HashSet<int>(idList);
            // The Where lambda is deferred and mutates each item as it runs: entries whose account
            // is in idList are removed. An item is selected once its entry list is empty. It first
            // runs when the HashSet below enumerates it. For example, with ids {3,5}, an item with
            // entries {3,5} is emptied and selected, while {3,7} keeps entry 7 and is not.
            var deleteAllocationCalculatedItemList =
                allocationCalculatedItemResult.Target.Where(target =>
                {
                    target.AllocationCalculatedItemEntryList.RemoveAll(entry => kmkIdHashSet.Contains(entry.KmkId));
                    return target.AllocationCalculatedItemEntryList.Count == 0;
                });
            // Materializing here runs the trimming exactly once, so the basis filter below reads a
            // fixed set of emptied item ids.
            HashSet<int> deleteAllocationCalculatedItemIdHashSet
                = new HashSet<int>(deleteAllocationCalculatedItemList.Select(target => target.Id));
            // Also deferred; a basis is selected if its own account is being removed or its
            // calculated item was emptied. It is enumerated when its ids are listed for the
            // manual-mode switch.
            var deleteAllocationBasisList
                = allocationBasisResult.Target.Where(target => kmkIdHashSet.Contains(target.KmkId)
                    || deleteAllocationCalculatedItemIdHashSet.Contains(target.AllocationCalculatedItemId));

            // デットロック回避のために、実績計算項目 → 勘定科目 の順で配賦パターンを更新する。

            DAAllocationPattern da = DAFactory.Instance.CreateDAAllocationPattern();

            // 不整合データ考慮のために実績計算項目の配賦を修正する。
            da.UpdateRefAllocationCalculatedItemAllocation(deleteAllocationCalculatedItemIdHashSet.ToList());

            // 削除対象の配賦基準からの配賦を修正する。
            BusinessResult allocationBasisEntryResult
                = BCFactory.Instance.CreateBCAllocationBasisInternal().ModifyAllocationBasisToManual_Internal(
                    EntryItemType.AllocationBasis
                    , deleteAllocationBasisList.Select(target => target.Id).ToList());
            // A failure here leaves the earlier data access update in place, since this method
            // runs with TransactionMode.NotSupported.
            if (allocationBasisEntryResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(allocationBasisEntryResult.ErrorCode.Substring(8, 3)
                    , allocationBasisEntryResult.ErrorMessage);
                result.InnerResult = allocationBasisEntryResult;
                return result;
            }

            // 実績計算項目の紐付き修正
            AccBusinessResult beResult
                = BCFactory.Instance.CreateBCAllocationCalculatedItemInternal().ModifyEntry_Internal(idList);
            if (beResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(beResult.ErrorCode.Substring(8, 3), beResult.ErrorMessage);
                result.InnerResult = beResult;
                return result;
            }

            // 配賦パターンの更新
            da.UpdateRefKmkAllocation(idList);

            return result;
        }

        /// <summary>
        /// 補助科目の紐付き修正を実行する。
        /// </summary>
        /// <param name="idList">修正対象の補助科目IDリスト</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyEntry + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        private AccBusinessResult ModifyEntryRefHojo(List<int> idList)
        {
            // 結果格納
            AccBusinessResult result = new AccBusinessResult();

            // 外部キーの対象を更新する
            DAAllocationPattern da = DAFactory.Instance.CreateDAAllocationPattern();
            // Sub-accounts need no master lookups; a single data access update is the whole
            // repair, and the result is always a success.
            da.UpdateRefHojoAllocation(idList);

            return result;
        }

        /// <summary>
        /// 部門の紐付き修正を実行する。
        /// </summary>
        /// <param name="id">修正対象の部門ID</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyEntry + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        private AccBusinessResult ModifyEntryRefBu(int id, bool denial)
        {
            // 結果格納
            AccBusinessResult result = new AccBusinessResult();

            // All allocation bases are loaded so their department entries can be trimmed in
            // memory.
            BusinessEntityResult<List<BEAllocationBasis>> allocationBasisResult
                = BCFactory.Instance.CreateBCAllocationBasis().Find(null);
            if (allocationBasisResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(allocationBasisResult.ErrorCode.Substring(8, 3)
                    , allocationBasisResult.ErrorMessage);
                result.InnerResult = allocationBasisResult;
                return result;
            }

            // Deferred and mutating, like the account case. With denial true every entry for
            // another department is removed, leaving only id; otherwise only id's entries are
            // removed. For entries {1,2} and id 2, denial false leaves {1} and denial true leaves
            // {2}. Bases left empty are selected.
            var deleteAllocationBasisList = allocationBasisResult.Target.Where(
                target =>
                {
                    if (denial)
                    {
                        target.AllocationBasisEntryList.RemoveAll(entry => entry.BuId != id);
                    }
                    else
                    {
                        target.AllocationBasisEntryList.RemoveAll(entry => entry.BuId == id);
                    }
                    return target.AllocationBasisEntryList.Count == 0;
                });

            // デットロック回避のために、配賦パターン → 配賦基準 の順で配賦パターンを更新する。

            DAAllocationPattern da = DAFactory.Instance.CreateDAAllocationPattern();

            // 不整合データ考慮のために配賦基準の配賦を修正する。
            da.UpdateRefAllocationBasisAllocation(deleteAllocationBasisList.Select(target => target.Id).ToList());

            // 配賦パターンの更新
            da.UpdateRefBuAllocation(id, denial);

            // 配賦基準の紐付きを修正する
            BusinessResult allocationBasisEntryResult
                = BCFactory.Instance.CreateBCAllocationBasisInternal().ModifyEntry_Internal(
                    new List<int>() { id }, denial);
            if (allocationBasisEntryResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(allocationBasisEntryResult.ErrorCode.Substring(8, 3)
                    , allocationBasisEntryResult.ErrorMessage);
                result.InnerResult = allocationBasisEntryResult;
                return result;
            }

            return result;
        }

        /// <summary>
        /// 実績計算項目の紐付き修正を実行する。
        /// </summary>
        /// <param name="idList">修正対象のIDリスト</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyEntry + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        private AccBusinessResult ModifyEntryRefAllocationCalculatedItem(List<int> idList)
        {
            // 結果格納
            AccBusinessResult result = new AccBusinessResult();

            // 外部キーの対象を更新する
            DAAllocationPattern da = DAFactory.Instance.CreateDAAllocationPattern();
            // Pattern references to the calculated items are updated before the bases are changed.
            da.UpdateRefAllocationCalculatedItemAllocation(idList);

            // 配賦基準を自由配賦に修正する
            BusinessResult allocationBasisEntryResult
                = BCFactory.Instance.CreateBCAllocationBasisInternal().ModifyAllocationBasisToManual_Internal(EntryItemType.AllocationCalculatedItem, idList);
            if (allocationBasisEntryResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(allocationBasisEntryResult.ErrorCode.Substring(8, 3)
                    , allocationBasisEntryResult.ErrorMessage);
                result.InnerResult = allocationBasisEntryResult;
                return result;
            }

            return result;
        }

        /// <summary>
        /// 配賦基準の紐付き修正を実行する。
        /// </summary>
        /// <param name="idList">修正対象のIDリスト</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyEntry + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        private AccBusinessResult ModifyEntryRefAllocationBasis(List<int> idList)
        {
            // 結果格納
            AccBusinessResult result = new AccBusinessResult();

            // 外部キーの対象を更新する
            DAAllocationPattern da = DAFactory.Instance.CreateDAAllocationPattern();
            // Allocation bases need only this one data access update, and the result is always a
            // success.
            da.UpdateRefAllocationBasisAllocation(idList);

            return result;
        }


        /// <summary>
        /// 配賦パターンを修正します。
        /// </summary>
        /// <param name="beAllocationPattern">修正する配賦パターンのBEを指定します。</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Modify, Info + "[@Code @Name]を修正", ForceTarget = true)]
        private BusinessEntityResult<BEAllocationPattern> ModifyCore(BEAllocationPattern beAllocationPattern, bool checkConstraints)
        {
            #region 引数事前処理

            // Line numbers are reassigned on every modify, so edited destination lists are
            // renumbered before saving.
            beAllocationPattern.SetDestinationLineNumber();

            #endregion

            #region 制約チェック

            BusinessEntityResult<BEAllocationPattern> result = new BusinessEntityResult<BEAllocationPattern>();
            BCAllocationPatternMethodContext methodContext = new BCAllocationPatternMethodContext(result);
            methodContext.Target = beAllocationPattern;
            methodContext.MethodCode = MethodCode_Modify;

            // With checkConstraints false, no lookups, locks, existence or rule checks run before
            // the update.
            if (checkConstraints)
            {
                // Same lookup loading as in CreateCore: each lookup loads only if missing, and the
                // first failure stops the chain.
                if (methodContext.Comp == null && !methodContext.RetrieveComp()
                    || methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(beAllocationPattern)
                    || methodContext.AllocationCalculatedItemDictionary == null && !methodContext.RetrieveAllocationCalculatedItem(new List<BEAllocationPattern> { beAllocationPattern })
                    || methodContext.AllocationBasisDictionary == null && !methodContext.RetrieveAllocationBasis(new List<BEAllocationPattern> { beAllocationPattern }))
                {
                    result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
                    return result;
                }

                methodContext.Constraints.Add(new ExceptionConstraintNotNull());
                methodContext.Constraints.Add(new ExceptionConstraintSpec());
                // Begins the record lock, then requires the record to exist ("003") and checks it
                // against the stored version ("004").
                methodContext.Constraints.Add(new ConstraintBeginLock());
                methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beAllocationPattern)));
                methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beAllocationPattern)));
                // Modify adds a code rule that registration does not use.
                methodContext.Constraints.Add(new ExceptionConstraintCode());
                //複数引数制約
                methodContext.Constraints.Add(new ExceptionConstraintMultiBuId());

                // 紐付き登録前チェック
                methodContext.Constraints.Add(new ExceptionConstraintNoAllocationPatternEntry());
                methodContext.Constraints.Add(new ExceptionConstraintTooAllocationPatternEntry());

                // 登録前チェック
                methodContext.Constraints.Add(new ExceptionConstraintNoAllocationPatternKmk());
                methodContext.Constraints.Add(new ExceptionConstraintNoAllocationPatternGroupType());
                methodContext.Constraints.Add(new ExceptionConstraintAllocationSourceUnique());

                methodContext.Constraints.Add(new ExceptionConstraintNotAllocationPatternCalculatedItem());

                methodContext.Constraints.Add(new ExceptionConstraintAllocationModeAndAllocationBasis());
                methodContext.Constraints.Add(new ExceptionConstraintNotAllocationPatternAllocationBasis());

                // The input-lock check uses the Register type here, the same as for creation.
                methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));
                methodContext.Constraints.Add(new ConstraintExistHojoCombinationAllocation());

                result = methodContext.CheckConstraints() as BusinessEntityResult<BEAllocationPattern>;
                if (result.Status == BusinessStatus.Error) return result;
            }

            #endregion

            #region 更新

            try
            {
                //DAの呼出し
                int count = 0;
                // The updated pattern returned by UpdateWrapper becomes the result target; the out
                // count is not read.
                result.Target = DAFactory.Instance.CreateDAAllocationPattern().UpdateWrapper(beAllocationPattern, out count);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                IBusinessConstraintError constraintError = null;

                switch (ex.Constraint)
                {
                    // The same unique-key mapping as registration: code collision gives "001",
                    // source or destination collision gives "010".
                    case DbConstraints.UK_AllocationPattern_Code:
                        constraintError = new ConstraintUnique("001"
                            , ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beAllocationPattern));
                        break;

                    case DbConstraints.UK_AllocationSource_AllocationPatternId_BuId_KmkId_HojoId:
                    case DbConstraints.UK_AllocationDestination_AllocationPatternId_AllocationSourceId_LineNumber:
                        constraintError = new ConstraintUnique("010"
                            , ErrorMessageConstraint.GetUniqueIdMessage2(Info));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintError) as BusinessEntityResult<BEAllocationPattern>;
            }
            catch (ReferenceConstraintException ex)
            {
                IBusinessConstraintError constraintError = null;

                switch (ex.Constraint)
                {
                    // Foreign-key failures become "007" with the missing master kind named, as in
                    // CreateCore.
                    case DbConstraints.FK_AllocationDestination_BuId:
                    case DbConstraints.FK_AllocationSource_BuId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationPattern, "部門"));
                        break;

                    case DbConstraints.FK_AllocationDestination_KmkId:
                    case DbConstraints.FK_AllocationPattern_KmkId:
                    case DbConstraints.FK_AllocationSource_KmkId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationPattern, "勘定科目"));
                        break;

                    case DbConstraints.FK_AllocationDestination_HojoId:
                    case DbConstraints.FK_AllocationSource_HojoId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationPattern, "補助科目"));
                        break;

                    case DbConstraints.FK_AllocationPattern_AllocationCalculatedItemId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationPattern, "実績計算項目"));
                        break;

                    case DbConstraints.FK_AllocationPattern_AllocationBasisId:
                        constraintError = new ConstraintReferenceTo("007"
                            , ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationPattern, "配賦基準"));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintError) as BusinessEntityResult<BEAllocationPattern>;
            }

            #endregion

            #region 引数事後処理

            // Reached only after a successful update; the constraint-error returns above leave
            // before this call.
            methodContext.Unlock();

            if (checkConstraints)
            {
                //オペレーションログ詳細の作成
                BEAllocationPattern source = methodContext.Source as BEAllocationPattern;
                BPContext bpContext = CallContextAccessor.GetBPContext();
                bpContext.SetOpLogSummary("@Code", beAllocationPattern.Code);
                bpContext.SetOpLogSummary("@Name", beAllocationPattern.Name);
                // Records the old and new pattern name (配賦パターン名) as a detail of the operation log
                // entry.
                bpContext.CurrentOpLog.AddDetailValue("配賦パターン名", source.Name, beAllocationPattern.Name);
            }

            #endregion

            return result;
        }

        /// <summary>
        /// 配賦パターンを削除します。
        /// </summary>
        /// <param name="beAllocationPattern">削除する配賦パターンのBEを指定します。</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult Erase(BEAllocationPattern beAllocationPattern)
        {
            //削除する。
            return new BCAllocationPattern().EraseCore(beAllocationPattern, true);
        }

        /// <summary>
        /// 配賦パターンを削除します。
        /// </summary>
        /// <param name="beAllocationPattern">削除する配賦パターンのBEを指定します。</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Erase, Info + "[@Code @Name]を削除", ForceTarget = true)]
        private BusinessResult EraseCore(BEAllocationPattern beAllocationPattern, bool checkConstraints)
        {
            // Lap calls mark the start, the data access span and the end of the erase for timing
            // logs.
            AccLog.Lap("BCAllocationPattern.EraseCore　開始");

            BusinessResult result = new BusinessResult();
            BCAllocationPatternMethodContext methodContext = new BCAllocationPatternMethodContext(result);
            methodContext.Target = beAllocationPattern;
            methodContext.MethodCode = MethodCode_Erase;

            #region 制約チェック

            if (checkConstraints)
            {
                // Lookups are loaded from the argument before the null rule runs, in the same
                // short-circuit pattern as the other Core methods.
                if (methodContext.Comp == null && !methodContext.RetrieveComp()
                    || methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(beAllocationPattern)
                    || methodContext.AllocationCalculatedItemDictionary == null && !methodContext.RetrieveAllocationCalculatedItem(new List<BEAllocationPattern> { beAllocationPattern })
                    || methodContext.AllocationBasisDictionary == null && !methodContext.RetrieveAllocationBasis(new List<BEAllocationPattern> { beAllocationPattern }))
                {
                    result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
                    return result;
                }

                methodContext.Constraints.Add(new ExceptionConstraintNotNull());
                methodContext.Constraints.Add(new ExceptionConstraintSpec());
                // Lock, existence ("003") and stored-version ("004") checks, then an input-lock
                // check of the Erase type.
                methodContext.Constraints.Add(new ConstraintBeginLock());
                methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beAllocationPattern)));
                methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beAllocationPattern)));
                methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Erase));
                // BusinessResult needs no cast here, since it is already the base result type.
                result = methodContext.CheckConstraints();
                if (result.Status == BusinessStatus.Error) return result;
            }

            #endregion

            #region 削除

            AccLog.Lap("BCAllocationPattern.EraseCore　DA開始");

            //DAの呼出し
            DAFactory.Instance.CreateDAAllocationPattern().DeleteWrapper(beAllocationPattern);

            AccLog.Lap("BCAllocationPattern.EraseCore　DA終了");

            #endregion

            #region 引数事後処理

            // Releases the lock taken by ConstraintBeginLock after the delete.
            methodContext.Unlock();

            if (checkConstraints)
            {
                //オペレーションログ詳細の作成
                BEAllocationPattern source = methodContext.Source as BEAllocationPattern;
                BPContext bpContext = CallContextAccessor.GetBPContext();
                // The log uses Code and Name from the stored record in Source, not from the
                // argument.
                bpContext.SetOpLogSummary("@Code", source.Code);
                bpContext.SetOpLogSummary("@Name", source.Name);
            }

            #endregion

            AccLog.Lap("BCAllocationPattern.EraseCore　終了");
            return result;
        }

        /// <summary>
        /// 検索条件を指定して、配賦パターンのリストを取得します。
        /// </summary>
        /// <param name="beCondition">検索条件のBEを指定します。</param>
        /// <returns>配賦パターン一覧を返します。</returns>
        /// <exception cref="TormetoBCException">"053" 指定された検索条件がNull（Nothing）です。<br />"054" 指定された検索条件は正しくありません。</exception>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEAllocationPattern>> Find(BEAllocationPatternCondition beCondition)
        {
            #region 制約チェック

            //Parameterが不正な場合、ExceptionをCatchしResultの "002" でReturnする
            BusinessEntityResult<List<BEAllocationPattern>> result = new BusinessEntityResult<List<BEAllocationPattern>>();
            // Only the condition spec rule runs; no lock is taken for a search.
            BCAllocationPatternMethodContext methodContext = new BCAllocationPatternMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;
            //Condition Spec
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BEAllocationPattern>>;
            if (result.Status == BusinessStatus.Error) return result;

            #endregion

            //Tableより検索し、リストを作成する
            result.Target = DAFactory.Instance.CreateDAAllocationPattern().SelectWrapper(beCondition);

            // If any lookup fails to load, the rows already in result.Target are returned without
            // master-lock marking.
            if (methodContext.MasterLocks == null && !methodContext.RetrieveMasterLocks()
                    || methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(result.Target)
                    || methodContext.AllocationCalculatedItemDictionary == null && !methodContext.RetrieveAllocationCalculatedItem(result.Target)
                    || methodContext.AllocationBasisDictionary == null && !methodContext.RetrieveAllocationBasis(result.Target))
            {
                return result;
            }

            // Marks the returned patterns against the loaded master locks.
            methodContext.CheckMasterLock(result.Target);

            return result;
        }

        /// <summary>
        /// 検索条件を指定して、ヘッダのみの配賦パターンのリストを取得します。
        /// </summary>
        /// <param name="beCondition">検索条件のBEを指定します。</param>
        /// <returns>配賦パターン一覧を返します。</returns>
        /// <exception cref="TormetoBCException">"053" 指定された検索条件がNull（Nothing）です。<br />"054" 指定された検索条件は正しくありません。</exception>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindHeader + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEAllocationPattern>> FindHeader(BEAllocationPatternCondition beCondition)
        {
            #region 制約チェック

            //Parameterが不正な場合、ExceptionをCatchしResultの "002" でReturnする
            BusinessEntityResult<List<BEAllocationPattern>> result = new BusinessEntityResult<List<BEAllocationPattern>>();
            BCAllocationPatternMethodContext methodContext = new BCAllocationPatternMethodContext(result);
            methodContext.Condition = beCondition;
            // This context uses MethodCode_Find, while the error code in the attribute is built
            // from MethodCode_FindHeader.
            methodContext.MethodCode = MethodCode_Find;
            //Condition Spec
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BEAllocationPattern>>;
            if (result.Status == BusinessStatus.Error) return result;

            #endregion

            //Tableより検索し、リストを作成する
            result.Target = DAFactory.Instance.CreateDAAllocationPattern().Select(beCondition);

            // If master locks cannot be loaded, the header rows are returned as they are.
            if (methodContext.MasterLocks == null && !methodContext.RetrieveMasterLocks())
            {
                return result;
            }

            // Entries are loaded only when at least one master lock exists; with none, the result
            // stays header-only and no lookups are loaded.
            if (methodContext.MasterLocks.Any())
            {
                // Fills entry data into the header objects in place so CheckMasterLock can inspect
                // them.
                DAFactory.Instance.CreateDAAllocationPattern().SelectEntrySimpleWrapper(result.Target);

                if (methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(result.Target)
                        || methodContext.AllocationCalculatedItemDictionary == null && !methodContext.RetrieveAllocationCalculatedItem(result.Target)
                        || methodContext.AllocationBasisDictionary == null && !methodContext.RetrieveAllocationBasis(result.Target))
                {
                    return result;
                }

                // Lock marks are set from the temporarily loaded entries.
                methodContext.CheckMasterLock(result.Target);

                // ヘッダの情報しか使わないので削除しておく
                result.Target.ForEach(item => item.AllocationSourceList.Clear());
            }

            return result;
        }

        /// <summary>
        /// 配賦パターンを取得します。
        /// </summary>
        /// <param name="id">取得する配賦パターンのＩＤを指定します。</param>
        /// <param name="forUpdate">更新するための配賦パターンか</param>
        /// <returns>該当する配賦パターンを返します。</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEAllocationPattern> Get(int id, bool forUpdate)
        {
            // The result type also carries ExclusiveRecord, which is set at the end.
            BusinessEntityWithLockResult<BEAllocationPattern> result = new BusinessEntityWithLockResult<BEAllocationPattern>();
            BCAllocationPatternMethodContext methodContext = new BCAllocationPatternMethodContext(result);

            methodContext.TargetId = id;
            methodContext.MethodCode = MethodCode_Get;

            // Only a forUpdate read begins a lock; its ExclusiveRecord is returned to the caller
            // for a later update.
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }

            // The not-found message form takes only the entity label, since only an id is known
            // here.
            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

            result = methodContext.CheckConstraints() as BusinessEntityWithLockResult<BEAllocationPattern>;
            if (result.Status == BusinessStatus.Error) return result;

            // 勘定科目略称を取得する
            BEAllocationPattern pattern = methodContext.Source as BEAllocationPattern;

            // Lookups are keyed on the loaded pattern. If any fails, the result is returned with
            // Target still unset, because Target is assigned only below.
            if (methodContext.MasterLocks == null && !methodContext.RetrieveMasterLocks()
                    || methodContext.KmkDictionary == null && !methodContext.RetrieveKmk(pattern)
                    || methodContext.AllocationCalculatedItemDictionary == null && !methodContext.RetrieveAllocationCalculatedItem(new List<BEAllocationPattern>() { pattern })
                    || methodContext.AllocationBasisDictionary == null && !methodContext.RetrieveAllocationBasis(new List<BEAllocationPattern>() { pattern }))
            {
                return result;
            }

            // The single-pattern helper marks master-lock state on this one pattern.
            methodContext.CheckMasterLockHelper(pattern);

            result.Target = pattern;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }

        /// <summary>
        /// 検索条件を指定して、配賦パターンの件数を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件。</param>
        /// <returns>該当する配賦パターンの件数を返します。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult GetCount(BEAllocationPatternCondition beCondition)
        {
            //Parameterが不正な場合、ExceptionをCatchしResultの "002" でReturnする
            BusinessIntResult result = new BusinessIntResult();
            // Declared as the base BCMethodContext, since this method uses none of the
            // pattern-specific members.
            BCMethodContext methodContext = new BCAllocationPatternMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_GetCount;
            //Condition Spec
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = methodContext.CheckConstraints() as BusinessIntResult;
            if (result.Status == BusinessStatus.Error) return result;

            //件数を取得し、Targetにセットする
            result.BusinessValue = DAFactory.Instance.CreateDAAllocationPattern().SelectCount(beCondition);

            return result;
        }

        /// <summary>
        /// 配賦パターンのコードを変更します。
        /// </summary>
        /// <param name="beAllocationPattern">変更する配賦パターンのBEを指定します。</param>
        /// <returns>変更した配賦パターンのBEです。</returns>
        [MethodException(ExceptionVerbType.ChangeCode, ErrCode = MethodCode_ChangeCode + ExpErrCode)]
        [OperationLogEntry(OperationLogType.ChangeCode, Info + "[@OldCode @Name]を[@Code]にコード変更")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEAllocationPattern> ChangeCode(BEAllocationPattern beAllocationPattern)
        {
            //Parameterが不正な場合、ExceptionをCatchしResultの "002" でReturnする
            BusinessEntityResult<BEAllocationPattern> result = new BusinessEntityResult<BEAllocationPattern>();
            BCAllocationPatternMethodContext methodContext = new BCAllocationPatternMethodContext(result);
            methodContext.Target = beAllocationPattern;
            methodContext.MethodCode = MethodCode_ChangeCode;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // Lock, existence and stored-version checks as in modify; no content rules run,
            // because only the code changes.
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beAllocationPattern)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beAllocationPattern)));
            result = methodContext.CheckConstraints() as BusinessEntityResult<BEAllocationPattern>;
            if (result.Status == BusinessStatus.Error) return result;

            //DAの呼出し
            try
            {
                int count = 0;
                // The out count is not read.
                result.Target = DAFactory.Instance.CreateDAAllocationPattern().ChangeCode(beAllocationPattern, out count);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                IBusinessConstraintError constraintError;
                switch (ex.Constraint)
                {
                    // The literal equals DbConstraints.UK_AllocationPattern_Code; any other unique
                    // violation is rethrown.
                    case "UK_AllocationPattern_Code":
                        constraintError = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beAllocationPattern));
                        return methodContext.SetConstraintError(constraintError) as BusinessEntityResult<BEAllocationPattern>;
                    default:
                        throw;
                }
            }
            // Reached only after a successful code change.
            methodContext.Unlock();

            //オペレーションログ詳細の作成
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // The old code comes from the stored record in Source, while the new code and name
            // come from the argument.
            bpContext.SetOpLogSummary("@OldCode", ((BEAllocationPattern)methodContext.Source).Code);
            bpContext.SetOpLogSummary("@Name", beAllocationPattern.Name);
            bpContext.SetOpLogSummary("@Code", beAllocationPattern.Code);


            return result;
        }

        /// <summary>
        /// 配賦パターンのマスタが存在するかを取得する。
        /// </summary>
        /// <param name="entryItemType">参照対象の入力項目種別</param>
        /// <param name="masterId">参照対象のマスタのIDを指定します。</param>
        /// <param name="isOnlySource">配賦データは数え上げない場合にTrueを指定します。</param>
        /// <returns>参照対象のマスタが存在する場合にTrueを返す。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_ContainsMaster + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessBoolResult ContainsMaster(EntryItemType entryItemType, int masterId, bool isOnlySource)
        {
            BusinessBoolResult result = new BusinessBoolResult();
            // No parameter checks run; the entry type, id and isOnlySource flag go straight to the
            // data access query.
            result.BusinessValue = DAFactory.Instance.CreateDAAllocationPattern().SelectContainsMaster(entryItemType, masterId, isOnlySource);
            return result;
        }

        /// <summary>
        /// 貸借取引で管理している勘定科目を使用する配賦パターンが存在するかを取得する。
        /// </summary>
        /// <returns>貸借取引で管理している勘定科目を使用する配賦パターンが存在する場合にTrueを返す。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_ContainsCRKmk + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        BusinessBoolResult IBCAllocationPatternInternal.ContainsCRKmk_Internal()
        {
            BusinessBoolResult result = new BusinessBoolResult();
            // A plain pass-through of the data access result.
            result.BusinessValue = DAFactory.Instance.CreateDAAllocationPattern().SelectContainsCRKmk();
            return result;
        }

        /// <summary>
        /// 年次更新による新規配賦パターンの登録を行います。
        /// </summary>
        /// <param name="beAllocationPatternList">登録対象</param>
        /// <param name="reUpdate">再更新時に True</param>
        /// <param name="beKmkList">年次更新時の科目マスタリスト</param>
        /// <param name="beHojoList">年次更新時の補助科目マスタリスト</param>
        /// <param name="beBuList">年次更新時の部門マスタリスト</param>
        /// <param name="beAllocationCalculatedItemList">年次更新時の実績計算項目マスタリスト</param>
        /// <param name="beAllocationBasisList">年次更新時の配賦基準リスト</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEAllocationPattern>> IBCAllocationPatternInternal.UpdateAnnual_Internal(List<BEAllocationPattern> beAllocationPatternList, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList, List<BEAllocationCalculatedItem> beAllocationCalculatedItemList, List<BEAllocationBasis> beAllocationBasisList)
        {
            BusinessEntityResult<List<BEAllocationPattern>> result = new BusinessEntityResult<List<BEAllocationPattern>>();
            BCAllocationPatternMethodContext methodContext = new BCAllocationPatternMethodContext(result);
            methodContext.Targets = beAllocationPatternList;
            methodContext.MethodCode = MethodCode_UpdateAnnual;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEAllocationPattern>());
            // On failure the result given to the context is returned.
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error) return result;

            List<BEAllocationPattern> list = new List<BEAllocationPattern>();
            // On a re-update, patterns whose codes already exist are skipped and master ids are
            // remapped. Otherwise the list is passed on unchanged.
            if (reUpdate)
            {
                BPContext context = CallContextAccessor.GetBPContext();
                // The database collation sets how codes compare in the set below, so code equality
                // follows the database's rules.
                DatabaseCollationType collationType
                    = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName).BusinessValue;

                // 対象範囲
                BusinessEntityResult<List<BEAllocationPattern>> targetAreaResult = this.Find(null);
                if (targetAreaResult.Status == BusinessStatus.Error)
                {
                    // 外部メソッドのエラーコードはBC以下のエラーコードになるように変更する。
                    methodContext.SetConstraintError(targetAreaResult.ErrorCode.Substring(8), targetAreaResult.ErrorMessage);
                    result.InnerResult = targetAreaResult;
                    return result;
                }
                // 対象範囲のコード
                HashSet<string> targetAreaAllocationPatterns = new HashSet<string>(
                    targetAreaResult.Target.Select(target => target.Code), StringTool.CreateEqualityComparer(collationType));

                // 登録済みのコードを除いた更新データ
                List<BEAllocationPattern> set1 = beAllocationPatternList.FindAll(updateAllocationPattern =>
                        targetAreaAllocationPatterns.Add(updateAllocationPattern.Code));
                if (set1 != null)
                {
                    list.AddRange(set1);
                }

                // Id remapping runs only when at least one pattern remains after the filter.
                if (list.Count > 0)
                {
                    // 各マスタ（OrgIdをキーにする）
                    Dictionary<int, BEKmk> beKmkDic = new Dictionary<int, BEKmk>();
                    beKmkList.ForEach(target =>
                    {
                        if (target.OrgId <= 0)
                        {
                            return;
                        }
                        beKmkDic.Add(target.OrgId, target);
                    });
                    Dictionary<int, BEHojo> beHojoDic = new Dictionary<int, BEHojo>();
                    beHojoList.ForEach(target =>
                    {
                        if (target.OrgId <= 0)
                        {
                            return;
                        }
                        beHojoDic.Add(target.OrgId, target);
                    });
                    Dictionary<int, BEBu> beBuDic = new Dictionary<int, BEBu>();
                    beBuList.ForEach(target =>
                    {
                        if (target.OrgId <= 0)
                        {
                            return;
                        }
                        beBuDic.Add(target.OrgId, target);
                    });

                    // ToDictionary likewise throws on a repeated OrgId among the items kept by the
                    // filter.
                    Dictionary<int, BEAllocationCalculatedItem> beAllocationCalculatedItemDict = beAllocationCalculatedItemList.Where(target => target.OrgId > 0).ToDictionary(target => target.OrgId);

                    Dictionary<int, BEAllocationBasis> beAllocationBasisDict = beAllocationBasisList.Where(target => target.OrgId > 0).ToDictionary(target => target.OrgId);

                    // ヘッダ、配賦元、配賦先の各IdをOrgIdに対応するIdに変更する。
                    BEKmk kmk = null;
                    BEHojo hojo = null;
                    BEBu bu = null;
                    BEAllocationCalculatedItem allocationCalculatedItem = null;
                    BEAllocationBasis allocationBasis = null;
                    list.ForEach(allocation =>
                    {
                        // Header ids are remapped: an account id 12 matching a BEKmk with OrgId 12
                        // and Id 40 becomes 40.
                        beKmkDic.TryGetValue(allocation.KmkId, out kmk);
                        allocation.KmkId = (kmk != null ? kmk.Id : 0);
                        beAllocationCalculatedItemDict.TryGetValue(allocation.AllocationCalculatedItemId, out allocationCalculatedItem);
                        allocation.AllocationCalculatedItemId = (allocationCalculatedItem != null ? allocationCalculatedItem.Id : 0);
                        beAllocationBasisDict.TryGetValue(allocation.AllocationBasisId, out allocationBasis);
                        allocation.AllocationBasisId = (allocationBasis != null ? allocationBasis.Id : 0);

                        // Each source's account, sub-account and department ids are remapped the
                        // same way.
                        allocation.AllocationSourceList.ForEach(source =>
                        {
                            beKmkDic.TryGetValue(source.KmkId, out kmk);
                            source.KmkId = (kmk != null ? kmk.Id : 0);
                            beHojoDic.TryGetValue(source.HojoId, out hojo);
                            source.HojoId = (hojo != null ? hojo.Id : 0);
                            beBuDic.TryGetValue(source.BuId, out bu);
                            source.BuId = (bu != null ? bu.Id : 0);

                            // Each destination's account, sub-account and department ids are
                            // remapped too.
                            source.AllocationDestinationList.ForEach(destination =>
                            {
                                beKmkDic.TryGetValue(destination.KmkId, out kmk);
                                destination.KmkId = (kmk != null ? kmk.Id : 0);
                                beHojoDic.TryGetValue(destination.HojoId, out hojo);
                                destination.HojoId = (hojo != null ? hojo.Id : 0);
                                beBuDic.TryGetValue(destination.BuId, out bu);
                                destination.BuId = (bu != null ? bu.Id : 0);
                            });
                        });
                    });
                }
            }
            else
            {
                // Without reUpdate, every pattern is passed on as given, with no code filter and
                // no id remapping.
                list.AddRange(beAllocationPatternList);
            }

            // Registration goes through the internal interface from BCFactory rather than a direct
            // call on this instance.
            BusinessEntityResult<List<BEAllocationPattern>> batchCreate
                = BCFactory.Instance.CreateBCAllocationPatternInternal().BatchCreate_Internal(list);
            if (batchCreate.Status == BusinessStatus.Error)
            {
                // 外部メソッドのエラーコードはBC以下のエラーコードになるように変更する。
                methodContext.SetConstraintError(batchCreate.ErrorCode.Substring(8), batchCreate.ErrorMessage);
                result.InnerResult = batchCreate;
                return result;
            }

            result.Target = batchCreate.Target;
            return result;
        }

        #endregion

        #region 制約

        /// <summary>
        /// 配賦元の部門が一つであることをチェックします。
        /// </summary>
        internal sealed class ExceptionConstraintMultiBuId : IBusinessConstraint
        {
            private const string ErrorMessage = "配賦元部門IDに同じ値を指定してください。";

            /// <summary>
            /// Zero department ids are ignored. The check throws as soon as a second distinct
            /// non-zero id appears: ids 0, 5, 5 pass, while 5, 0, 7 fail at 7.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEAllocationPattern pattern = methodContext.Target as BEAllocationPattern;
                if (pattern == null)
                {
                    return;
                }

                HashSet<int> idList = new HashSet<int>();
                if (pattern.AllocationSourceList.Exists(entry =>
                {
                    if (entry.BuId != 0)
                    {
                        idList.Add(entry.BuId);
                        return idList.Count > 1;
                    }
                    return false;
                }))
                {
                    throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 配賦内容が指定されていることをチェックします。
        /// </summary>
        internal sealed class ExceptionConstraintNoAllocationPatternEntry : IBusinessConstraint
        {
            private const string ErrorMessage = "配賦パターン '{0} {1}' に配賦内容を指定してください。";

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEAllocationPattern pattern = methodContext.Target as BEAllocationPattern;
                if (pattern == null)
                {
                    return;
                }

                // With no sources the check always fails. When the basis is not the department
                // basis, every source also needs at least one destination; under the department
                // basis, sources may have none.
                bool hasEntry = true;
                if (pattern.AllocationSourceList.Count == 0)
                {
                    hasEntry = false;
                }
                else if (pattern.AllocationBasis != AllocationBasis.BuAllocationBasis)
                {
                    hasEntry = !pattern.AllocationSourceList.Exists(source => source.AllocationDestinationList.Count == 0);
                }

                if (!hasEntry)
                {
                    throw new TormetoBCException(string.Format(ErrorMessage, pattern.Code, pattern.Name), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 配賦内容が上限を超えていないことをチェックします。
        /// </summary>
        internal sealed class ExceptionConstraintTooAllocationPatternEntry : IBusinessConstraint
        {
            private const string ErrorMessage = "配賦パターン '{0} {1}' の配賦内容が50項目を超えているため登録できません。";

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEAllocationPattern pattern = methodContext.Target as BEAllocationPattern;
                if (pattern == null)
                {
                    AccExceptionFactory.CreateArgumentException("pattern");
                }

                // Counts sources only, not destinations: 50 sources pass and 51 fail.
                if (pattern.AllocationSourceList.Count > 50)
                {
                    throw new TormetoBCException(string.Format(ErrorMessage, pattern.Code, pattern.Name), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 科目実績配賦の場合に科目が指定されていることをチェックします。
        /// </summary>
        internal sealed class ExceptionConstraintNoAllocationPatternKmk : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEAllocationPattern pattern = methodContext.Target as BEAllocationPattern;
                if (pattern == null)
                {
                    return;
                }

                // Whether a basis needs an account is decided by AllocationPatternTool; an account
                // id of 0 means none was given.
                if (AllocationPatternTool.IsAllocationBasisKmk(pattern.AllocationBasis) && pattern.KmkId == 0)
                {
                    throw new TormetoBCException(string.Format("配賦パターン '{0} {1}' の配賦基準に科目実績配賦が設定されています。" + Environment.NewLine + "科目IDを指定してください。", pattern.Code, pattern.Name), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 集計科目実績配賦の場合に集計グループが指定されていることをチェックします。
        /// </summary>
        internal sealed class ExceptionConstraintNoAllocationPatternGroupType : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEAllocationPattern pattern = methodContext.Target as BEAllocationPattern;
                if (pattern == null)
                {
                    return;
                }

                // A group type of 0 counts as no group selected.
                if (AllocationPatternTool.IsAllocationBasisCalculation(pattern.AllocationBasis) && pattern.GroupType == 0)
                {
                    throw new TormetoBCException(string.Format("配賦パターン '{0} {1}' の配賦基準に集計科目実績配賦が設定されています。" + Environment.NewLine + "集計グループを指定してください。", pattern.Code, pattern.Name), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 配賦元の部門、科目、補助の組み合わせが重複していないことをチェックします。
        /// </summary>
        internal sealed class ExceptionConstraintAllocationSourceUnique : IBusinessConstraint
        {
            private const string ErrorMessage = "配賦パターン '{0} {1}' に配賦元部門ID、配賦元科目ID、配賦元補助IDの組み合わせが同じ配賦元情報が設定されています。";

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEAllocationPattern pattern = methodContext.Target as BEAllocationPattern;
                if (pattern == null)
                {
                    return;
                }

                // The comparer treats sources with equal department, account and sub-account ids
                // as the same; Add returns false at the first repeat.
                HashSet<BEAllocationSource> hashSet = new HashSet<BEAllocationSource>(new AllocationSourceComparer());
                if (pattern.AllocationSourceList.Exists(source => !hashSet.Add(source)))
                {
                    throw new TormetoBCException(string.Format(ErrorMessage, pattern.Code, pattern.Name), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 計算項目実績配賦の場合に実績計算項目が指定されていることをチェックします。
        /// </summary>
        internal sealed class ExceptionConstraintNotAllocationPatternCalculatedItem : IBusinessConstraint
        {
            private readonly string ErrorMessage = "配賦パターン '{0} {1}' の配賦基準に計算項目実績配賦が設定されています。" + Environment.NewLine + "実績計算項目IDを指定してください。";

            public void Check(BCMethodContext methodContext)
            {
                BEAllocationPattern pattern = methodContext.Target as BEAllocationPattern;
                if (pattern == null)
                {
                    return;
                }

                // A calculated-item id of 0 counts as missing whenever the basis uses a calculated
                // item.
                if (AllocationPatternTool.IsAllocationBasisCalculatedItem(pattern.AllocationBasis) && pattern.AllocationCalculatedItemId == 0)
                {
                    throw new TormetoBCException(string.Format(ErrorMessage, pattern.Code, pattern.Name), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 自由配賦の場合に部門配賦基準が指定されていないことをチェックします。
        /// </summary>
        internal sealed class ExceptionConstraintAllocationModeAndAllocationBasis : IBusinessConstraint
        {
            private readonly string ErrorMessage = "配賦パターン '{0} {1}' の配賦選択に自由配賦が設定されています。" + Environment.NewLine + "配賦基準には部門配賦基準以外を指定してください。";

            public void Check(BCMethodContext methodContext)
            {
                BEAllocationPattern pattern = methodContext.Target as BEAllocationPattern;
                if (pattern == null)
                {
                    return;
                }

                // The only rejected pair is manual mode with the department basis.
                if (pattern.AllocationMode == AllocationMode.Manual && pattern.AllocationBasis == AllocationBasis.BuAllocationBasis)
                {
                    throw new TormetoBCException(string.Format(ErrorMessage, pattern.Code, pattern.Name), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 部門配賦基準の場合に配賦基準が指定されていることをチェックします。
        /// </summary>
        internal sealed class ExceptionConstraintNotAllocationPatternAllocationBasis : IBusinessConstraint
        {
            private readonly string ErrorMessage = "配賦パターン '{0} {1}' の配賦基準に部門配賦基準が設定されています。" + Environment.NewLine + "配賦基準IDを指定してください。";

            public void Check(BCMethodContext methodContext)
            {
                BEAllocationPattern pattern = methodContext.Target as BEAllocationPattern;
                if (pattern == null)
                {
                    return;
                }

                // An allocation basis id of 0 counts as missing under the department basis.
                if (pattern.AllocationBasis == AllocationBasis.BuAllocationBasis && pattern.AllocationBasisId == 0)
                {
                    throw new TormetoBCException(string.Format(ErrorMessage, pattern.Code, pattern.Name), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 補助科目と科目の組み合わせが存在することをチェックします。
        /// </summary>
        internal sealed class ConstraintExistHojoCombinationAllocation : IBusinessConstraint
        {
            /// <summary>
            /// Reported through SetConstraintError as "007", the same code used for missing
            /// foreign-key masters.
            /// </summary>
            private const string ErrorCode = "007";

            public void Check(BCMethodContext methodContext)
            {
                // Unlike the other rules, this one needs the pattern-specific context for
                // RetrieveHojo and HojoDictionary.
                BCAllocationPatternMethodContext context = methodContext as BCAllocationPatternMethodContext;
                BEAllocationPattern pattern = context.Target as BEAllocationPattern;
                if (pattern == null)
                {
                    return;
                }

                // If the sub-account lookup cannot be loaded, the check stops without recording an
                // error of its own.
                if (!context.RetrieveHojo(pattern))
                {
                    return;
                }

                BEAllocationSource errorSource = pattern.AllocationSourceList.Find(entry =>
                {
                    bool exists = true;
                    // A sub-account id of 0 means no sub-account, so only non-zero ids must pair
                    // with their account in the lookup.
                    if (entry.HojoId != 0)
                    {
                        exists = context.HojoDictionary.Contains(new KeyValuePair<int, int>(entry.HojoId, entry.KmkId));
                    }

                    // Destinations are checked only when the source itself passed. Any destination
                    // with a non-zero sub-account missing from the lookup fails the source.
                    if (exists && entry.AllocationDestinationList.Find(destination =>
                            destination.HojoId != 0
                            && !context.HojoDictionary.Contains(new KeyValuePair<int, int>(destination.HojoId, destination.KmkId))) != null)
                    {
                        exists = false;
                    }

                    return !exists;
                });

                // Find stops at the first failing source, and one message names the pattern rather
                // than the offending line.
                if (errorSource != null)
                {
                    string message = ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, pattern, "補助科目");
                    methodContext.SetConstraintError(ErrorCode, message);
                }
            }
        }

        #endregion

        #region 比較

        /// <summary>
        /// 配賦元を部門、科目、補助の組み合わせで比較します。
        /// </summary>
        internal class AllocationSourceComparer : IEqualityComparer<BEAllocationSource>
        {
            public bool Equals(BEAllocationSource x, BEAllocationSource y)
            {
                // Identity is the triple of department, account and sub-account ids; other source
                // fields are ignored.
                return x.BuId == y.BuId && x.KmkId == y.KmkId && x.HojoId == y.HojoId;
            }

            public int GetHashCode(BEAllocationSource obj)
            {
                // Int32.GetHashCode returns the value itself, so this is a plain XOR of the three
                // ids; (1,2,3) and (3,2,1) both hash to 0 but differ under Equals.
                return obj.BuId.GetHashCode() ^ obj.KmkId.GetHashCode() ^ obj.HojoId.GetHashCode();
            }
        }

        #endregion

        #region DB制約名

        /// <summary>
        /// 配賦パターン関連テーブルの制約名です。
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>
            /// The catch blocks compare these strings to the constraint name on the caught
            /// exception, so each must match the database constraint name exactly.
            /// </summary>
            public const string PK_AllocationPattern = "PK_AllocationPattern";
            public const string UK_AllocationPattern_Code = "UK_AllocationPattern_Code";
            public const string FK_AllocationPattern_KmkId = "FK_AllocationPattern_KmkId";
            public const string FK_AllocationPattern_AllocationCalculatedItemId = "FK_AllocationPattern_AllocationCalculatedItemId";
            public const string FK_AllocationPattern_AllocationBasisId = "FK_AllocationPattern_AllocationBasisId";
            public const string UK_AllocationDestination_AllocationPatternId_AllocationSourceId_LineNumber = "UK_AllocationDestination_AllocationPatternId_AllocationSourceId_LineNumber";
            public const string FK_AllocationDestination_AllocationPatternId = "FK_AllocationDestination_AllocationPatternId";
            public const string FK_AllocationDestination_AllocationSourceId = "FK_AllocationDestination_AllocationSourceId";
            public const string FK_AllocationDestination_BuId = "FK_AllocationDestination_BuId";
            public const string FK_AllocationDestination_KmkId = "FK_AllocationDestination_KmkId";
            public const string FK_AllocationDestination_HojoId = "FK_AllocationDestination_HojoId";
            public const string PK_AllocationSource = "PK_AllocationSource";
            public const string UK_AllocationSource_AllocationPatternId_BuId_KmkId_HojoId = "UK_AllocationSource_AllocationPatternId_BuId_KmkId_HojoId";
            public const string FK_AllocationSource_AllocationPatternId = "FK_AllocationSource_AllocationPatternId";
            public const string FK_AllocationSource_BuId = "FK_AllocationSource_BuId";
            public const string FK_AllocationSource_KmkId = "FK_AllocationSource_KmkId";
            public const string FK_AllocationSource_HojoId = "FK_AllocationSource_HojoId";
        }

        #endregion
    }
}
