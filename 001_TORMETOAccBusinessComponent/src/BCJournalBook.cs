/*
 * Finds journal slip IDs from screen conditions, reads header and detail rows for journal book
 * output, and builds lists of department and account pairs for the StampAccount and TaxAccount
 * output screens. Each public method first syncs a set of local master caches and returns the sync
 * error unchanged if that fails. It then registers constraints on a method context and returns as
 * soon as CheckConstraints reports an Error status. Where RetrieveComp is called, it comes after
 * the checks pass, and its Comp supplies BuManageMode and JournalNumberMode to ConvertCondition
 * and the DAJournalBook calls. ReadOutput also loads the account and department masters into
 * dictionaries keyed by Id, which it uses to set lock flags on every returned header and detail
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.ApplicationIntegrator;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.YsfLogic;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.BusinessComponent.Proxy;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.DataProvider;

namespace TORMETO.Acc.BusinessComponent
{
    #region 仕訳帳用処理

    /// <summary>
    /// 仕訳帳用処理クラス
    /// </summary>
    [ExceptionContext("仕訳帳","BCJBK",ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    public class BCJournalBook : ContextBoundObject, IBCJournalBook
    {
        #region 定数

        /// <summary>
        /// 機能名称
        /// </summary>
        internal const string Name = "仕訳帳";

        /// <summary>
        /// ビジネスコンポーネント名
        /// </summary>
        internal const string Code = "BCJBK";

        /// <summary>
        /// 例外参照コード
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 伝票ID検索メソッドのメソッドコード
        /// </summary>
        internal const string MethodCode_FindIdList = Code + "052";

        /// <summary>
        /// 出力用データ取得処理メソッドのメソッドコード
        /// </summary>
        internal const string MethodCode_ReadOutput = Code + "081";

        /// <summary>
        /// 返却対象伝票の仮摘要一覧取得処理メソッドのメソッドコード
        /// </summary>
        internal const string MethodCode_FindOutputCandidate = Code + "450";

        #endregion

        #region メソッド
        #region public

        /// <summary>
        /// 伝票IDリスト取得
        /// </summary>
        /// <param name="type">検索条件タイプ</param>
        /// <param name="beCondition">条件指示画面集合エンティティ</param>
        /// <returns>処理結果</returns>
        [TORMETO.BaseFramework.MethodException(ExceptionVerbType.Other, ErrCode = BCJournalBook.MethodCode_FindIdList + BCJournalBook.ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.Supported)]
        public TORMETO.BaseFramework.BusinessEntityResult<List<BEJournalBookId>> FindIdList(TORMETO.Acc.BusinessEntity.JournalBookFindIdType type, BEAccCondition beCondition)
        {
            // Start, the Lap calls and End trace the stages of this method; End is reached only on
            // the success path, because each early return leaves before it.
            AccLog.Start(BCJournalBook.Name, "BCJournalBook", "FindIdList", "開始");

            // This is the object the method context is built around at 103; at 172 it is replaced
            // by the cast result of CheckConstraints.
            BusinessEntityResult<List<BEJournalBookId>> resultBE = new BusinessEntityResult<List<BEJournalBookId>>();

            #region マスター情報同期

            // 呼び出し元プログラムID
            string programId = CallerIdSettings.Parse(CallContextAccessor.GetBPContext().Session.CallerId)["ProgramId"];

            // The account, department and department group caches are synced before any constraint
            // is registered, so the master checks below run only after the sync has succeeded.
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            // The area user cache is added only when the ProgramId parsed from the session
            // CallerId is exactly "F021"; every other caller syncs just the three caches above.
            if (programId == "F021")
            {
                syncCacher.SyncCachers.Add(new AreaUserSyncCacher());
            }

            // On failure the first eight characters of the sync error code are dropped before the
            // code is stored, so the code must be at least eight characters long or Substring
            // throws; the full sync result is kept as InnerResult.
            if (!syncCacher.SyncCacheLocalMasters())
            {
                resultBE.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                resultBE.InnerResult = syncCacher.Result;
                return resultBE;
            }

            #endregion

            AccLog.Lap("同期完了");

            // The context wraps resultBE and checks beCondition; the method code built here equals
            // MethodCode_FindIdList.
            BCJournalBookMethodContext method = new BCJournalBookMethodContext(resultBE);
            method.Condition = beCondition;
            method.MethodCode = Code + "052";

            // 共通制約
            method.Constraints.Add(new ExceptionConstraintConditionNotNull());

            // 個別制約
            switch (type)
            {
                // 仕訳帳検索条件
                case JournalBookFindIdType.JournalBook:
                    // The lambda is not run here; CheckConstraints calls it later, and it reads
                    // beCondition at that time.
                    method.Constraints.Add(new ExceptionConstraintCondition(() =>
                    {
                        return beCondition.Validate_JournalBook(false);
                    }));
                    break;
                // 定型仕訳検索条件
                case JournalBookFindIdType.StampAccount:
                    method.Constraints.Add(new ExceptionConstraintCondition(() =>
                    {
                        return beCondition.Validate_StampAccounts(false, true);
                    }));
                    break;
                // 固定税区分検索条件
                case JournalBookFindIdType.TaxAccount:
                    method.Constraints.Add(new ExceptionConstraintCondition(() =>
                    {
                        return beCondition.Validate_TaxAccounts(false, true);
                    }));
                    method.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.TaxClass, ConstraintExsistRefMasterCondition.ConditionType.Condition));
                    break;
                // Any value outside the three known types throws here, after the master sync has
                // already run but before any check.
                default:
                    throw new TormetoArgumentException("type に不正な値が渡されました。");
            }

            // 個別制約_補助科目使用チェック
            if (type == JournalBookFindIdType.TaxAccount || type == JournalBookFindIdType.StampAccount)
            {
                // This test and the three below share one condition, so StampAccount and
                // TaxAccount both get account and department existence, lock, department
                // management, department account PL and group entry checks. JournalBook gets only
                // its own validation. Counting the not-null check, TaxAccount runs ten
                // constraints, StampAccount nine and JournalBook two.
                method.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.Kmk, ConstraintExsistRefMasterCondition.ConditionType.Condition));
                method.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            }

            // 個別制約_補助科目ロックチェック
            if (type == JournalBookFindIdType.TaxAccount || type == JournalBookFindIdType.StampAccount)
            {
                method.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.Kmk, ConstraintRefMasterLockRefMaster.EntityType.Condition));
                method.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));
            }

            // 個別制約_部門管理チェック
            if (type == JournalBookFindIdType.TaxAccount || type == JournalBookFindIdType.StampAccount)
            {
                method.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
            }

            // 個別制約_部門科目PLチェック
            if (type == JournalBookFindIdType.TaxAccount || type == JournalBookFindIdType.StampAccount)
            {
                method.Constraints.Add(new ConstraintBuKmkConsistencyPL(ConstraintBuKmkConsistencyPL.EntityType.Condition));
            }

            // 個別制約_部門修練参照チェック
            if (type == JournalBookFindIdType.TaxAccount || type == JournalBookFindIdType.StampAccount)
            {
                method.Constraints.Add(new ConstraintBuGroupEntryNotExists());
            }           

            // 制約チェック
            resultBE = (BusinessEntityResult<List<BEJournalBookId>>)method.CheckConstraints();
            // CheckConstraints returns the result cast back to the generic type, and an Error
            // status stops the method before the condition is adjusted or any data is read.
            if (resultBE.Status == BusinessStatus.Error)
            {
                return resultBE;
            }

            // 共通処理
            beCondition.AdjastFromTo();
            // AdjastFromTo runs only once the checks have passed, and before ConvertCondition
            // reads the condition at 189.
            AccLog.Lap("制約チェック完了");

            // The comp data must be retrieved before 189, because BuManageMode and
            // JournalNumberMode are read from method.Comp; when retrieval fails, resultBE is
            // returned as it stands.
            if (!method.RetrieveComp())
            {
                return resultBE;
            }

            AccLog.Lap("DA呼び出し開始");

            // ConvertCondition copies the type-specific fields into the DA condition, and
            // JournalNumberMode is passed to the DA call separately.
            resultBE.Target = DAFactory.Instance.CreateDaJournalBook().SelectIdList(ConvertCondition(type, beCondition, method.Comp.BuManageMode), method.Comp.JournalNumberMode);

            AccLog.Lap("DA呼び出し終了");

            AccLog.End("BCJournalBook", "FindIdList", "終了");
            return resultBE;
        }
        /// <summary>
        /// 伝票IDリスト取得
        /// </summary>
        /// <param name="beCondition">条件指示画面集合エンティティ</param>
        /// <param name="beConditionList">条件エンティティのリスト
        ///                              抽出条件画面の値と抽出条件画面開始ボタン押下後の値でControlerから設定された条件エンティティが入ったリストが設定される</param>
        /// <returns>処理結果</returns>
        [TORMETO.BaseFramework.MethodException(ExceptionVerbType.Other, ErrCode = BCJournalBook.MethodCode_FindIdList + BCJournalBook.ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.Supported)]
        public TORMETO.BaseFramework.BusinessEntityResult<List<BEJournalBookId>> FindIdList_FindCondition(BEAccFindCondition beCondition, List<BEAccFindCondition> beConditionList)
        {
            // Unlike FindIdList, this overload takes a header condition plus a list of detail
            // conditions and runs one set of constraints against each of them.
            BusinessEntityResult<List<BEJournalBookId>> resultBE = new BusinessEntityResult<List<BEJournalBookId>>();

            #region マスター情報同期

            // The sub account (Hojo) cache is synced here in addition to account, department and
            // department group; no caller ProgramId is consulted and the area user cache is never
            // added.
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new HojoSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());

            if (!syncCacher.SyncCacheLocalMasters())
            {
                resultBE.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                resultBE.InnerResult = syncCacher.Result;
                return resultBE;
            }

            #endregion

            #region 制約チェック－共通

            // BCFindMethodContext is used here instead of BCJournalBookMethodContext, with the
            // Find-condition variants of the constraints.
            BCFindMethodContext methodContext = new BCFindMethodContext(resultBE);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = Code + "052";

            //共通制約
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The existence checks below cover TaxClass, Kmk, Hojo and BuAndBuGroup, while the
            // lock checks cover only Kmk and Bu.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            //個別制約_補助マスター存在チェック
            methodContext.Constraints.Add(new ConstraintFindConditionExsistRefMasterCondition(ConstraintFindConditionExsistRefMasterCondition.CheckType.TaxClass, ConstraintFindConditionExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add(new ConstraintFindConditionExsistRefMasterCondition(ConstraintFindConditionExsistRefMasterCondition.CheckType.Kmk, ConstraintFindConditionExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add(new ConstraintFindConditionExsistRefMasterCondition(ConstraintFindConditionExsistRefMasterCondition.CheckType.Hojo, ConstraintFindConditionExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add(new ConstraintFindConditionExsistRefMasterCondition(ConstraintFindConditionExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintFindConditionExsistRefMasterCondition.ConditionType.Condition));

            //個別制約_補助マスターロックチェック
            methodContext.Constraints.Add(new ConstraintFindConditionRefMasterLockRefMaster(ConstraintFindConditionRefMasterLockRefMaster.CheckType.Kmk, ConstraintFindConditionRefMasterLockRefMaster.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintFindConditionRefMasterLockRefMaster(ConstraintFindConditionRefMasterLockRefMaster.CheckType.Bu, ConstraintFindConditionRefMasterLockRefMaster.EntityType.Condition));

            //個別制約_部門管理チェック
            methodContext.Constraints.Add(new ConstraintBuFindConsistency(ConstraintBuFindConsistency.CheckBuManageType.None, ConstraintBuFindConsistency.EntityType.Condition));

            //個別制約_部門科目PLチェック
            methodContext.Constraints.Add(new ConstraintBuKmkFindConsistencyPL(ConstraintBuKmkFindConsistencyPL.EntityType.Condition));

            //個別制約_部門修練参照チェック
            methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExistsFindCondition());

            //制約チェック
            resultBE = (BusinessEntityResult<List<BEJournalBookId>>)methodContext.CheckConstraints();
            // The header condition is checked first; an error here returns before any detail
            // condition is looked at.
            if (resultBE.Status == BusinessStatus.Error)
            {
                return resultBE;
            }

            #endregion
            #region 制約チェック－個別－明細共通_存在チェック

            // 指定された抽出条件画面の条件エンティティ群（明細）
            foreach (BEAccFindCondition targetCondition in beConditionList)
            {
                // The same context and the same constraint list are reused for every detail, so
                // the context is reset before the next condition is swapped in.
                methodContext.ResetRetrievedMaster();

                // Each detail replaces the context's Condition, and the header condition is not
                // restored afterwards.
                methodContext.Condition = targetCondition;

                //制約チェック
                resultBE = (BusinessEntityResult<List<BEJournalBookId>>)methodContext.CheckConstraints();
                // 処理結果（スーパー）の結果が異常終了、エラーだった場合、
                if (resultBE.Status == BusinessStatus.Error)
                {
                    // 制約チェック処理を抜けて、以下の処理を抜ける。
                    break;
                }
            }

            #endregion

            // This status comes from the last condition checked. For example, with three details
            // where the second fails, the loop breaks and the third is never checked. With an
            // empty list, resultBE is still the passing header result.
            if (resultBE.Status == BusinessStatus.Error)
            {
                return resultBE;
            }

            #region 制約チェック－個別－明細固有

            //制約なし

            #endregion

            #region データアクセス呼出

            // 共通処理
            beCondition.AdjastFromTo();

            //DAメソッド実行（選択リストをセットした明細）
            resultBE.Target = DAFactory.Instance.CreateDaJournalBook().SelectIdList(beCondition, beConditionList, methodContext.Comp.BuManageMode, methodContext.Comp.JournalNumberMode);

            #endregion

            // Target holds the IDs selected for the header condition together with every detail
            // condition.
            return resultBE;
        }
        /// <summary>
        /// 出力用伝票リスト取得
        /// </summary>
        /// <param name="journalBookIdList">伝票リスト</param>
        /// <param name="sortOrderType">ソート区分</param>
        /// <param name="isFDReg">（FDラベル連携の場合:true</param>
        /// <returns>処理結果</returns>
        [TORMETO.BaseFramework.MethodException(ExceptionVerbType.Other, ErrCode = BCJournalBook.MethodCode_ReadOutput + BCJournalBook.ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.Supported)]
        public BIJournalBookResult ReadOutput(List<BEJournalBookId> journalBookIdList, SortOrderTypeFlags sortOrderType, bool isFDReg)
        {
            // Reads the headers and details for the given slip IDs, then sets lock flags on them
            // from the cached account and department masters.
            AccLog.Start(BCJournalBook.Name, "BCJournalBook", "ReadOutput", "開始");

            // 処理結果格納用エンティティ
            BIJournalBookResult resultBI = new BIJournalBookResult();

            #region マスター情報同期
            // Only the account and department caches are needed for the lock checks; the area user
            // cache is synced only when isFDReg is true.
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            if (isFDReg)
            {
                syncCacher.SyncCachers.Add(new AreaUserSyncCacher());
            }

            if (!syncCacher.SyncCacheLocalMasters())
            {
                resultBI.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                resultBI.InnerResult = syncCacher.Result;
                return resultBI;
            }
            #endregion

            AccLog.Lap("制約チェック開始");

            // Here the checks run on the ID collection through Targets rather than on a Condition.
            BCJournalBookMethodContext method = new BCJournalBookMethodContext(resultBI);
            method.Targets = journalBookIdList;
            method.SetEntityName("伝票ID");
            method.MethodCode = Code + "081";

            // 共通制約
            method.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEJournalBookId>());
            // Only not-null and spec checks are made on the collection; no master existence or
            // lock constraint is registered here.
            method.Constraints.Add(new ExceptionConstraintCollectionSpec<BEJournalBookId>());

            // 制約チェック
            resultBI = (BIJournalBookResult)method.CheckConstraints();
            // An error status returns before any comp or DA access.
            if (resultBI.Status == BusinessStatus.Error)
            {
                return resultBI;
            }

            AccLog.Lap("会社情報取得");

            // JournalNumberMode and BuManageMode used below come from method.Comp, so a failure
            // here returns resultBI without reading any rows.
            if (!method.RetrieveComp())
            {
                return resultBI;
            }

            AccLog.Lap("DA取得1");

            // One DA instance serves both reads, and both take the same ID list, sort order and
            // journal number mode.
            DAJournalBook daJournalBook = DAFactory.Instance.CreateDaJournalBook();
            // HeaderList and DetailList are assigned before the master lookups, so an error at 378
            // or 387 returns resultBI with the rows read but without lock flags set.
            resultBI.HeaderList = daJournalBook.GetHeaderList(journalBookIdList, sortOrderType, method.Comp.JournalNumberMode);

            AccLog.Lap("DA取得2");

            resultBI.DetailList = daJournalBook.GetDetailList(journalBookIdList, sortOrderType, method.Comp.JournalNumberMode, isFDReg);

            AccLog.Lap("DA取得3");

            // 科目マスター取得
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition() { Pattern = method.Comp.DefaultKmkAttributePattern, ByCache = true });
            // Errors from the master lookups are recorded through the method context, with the
            // first eight characters of the code dropped and the lookup result attached as
            // InnerResult.
            if (kmkResult.Status == BusinessStatus.Error)
            {
                method.SetConstraintError(kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);
                resultBI.InnerResult = kmkResult;
                return resultBI;
            }

            // 部門マスター取得
            BusinessEntityResult<List<BEBu>> buResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition() { ByCache = true });
            if (buResult.Status == BusinessStatus.Error)
            {
                method.SetConstraintError(buResult.ErrorCode.Substring(8), buResult.ErrorMessage);
                resultBI.InnerResult = buResult;
                return resultBI;
            }

            // ToDictionary throws if two masters share an Id; later lookups go through ContainsKey
            // or TryGetValue, so ids missing from a master are skipped rather than failing.
            Dictionary<int, BEKmk> kmkDic = kmkResult.Target.ToDictionary(target => target.Id);
            Dictionary<int, BEBu> buDic = buResult.Target.ToDictionary(target => target.Id);
            // The mode is copied to a local so that both lambdas below read one value.
            BuManageMode buManageMode = method.Comp.BuManageMode;

            AccLog.Lap("マスター");

            // For each header, the allocation account lock is checked first and then, if needed,
            // the allocation department lock; AllocationLock ends true if either of them is
            // locked.
            resultBI.HeaderList.ForEach(targetHeader =>
            {
                // 振替先科目がない場合処理を抜ける
                if (targetHeader.AllocationKmkId == 0)
                {
                    // An AllocationKmkId of 0 means there is no allocation account, so
                    // AllocationLock keeps the value the DA read gave it.
                    return;
                }

                // kmk stays null when the account id is not in the master; AllocationLock then
                // keeps its DA value, and only BuManageMode.All can still lead to the department
                // check.
                BEKmk kmk = null;

                // 部門振替情報
                if (kmkDic.ContainsKey(targetHeader.AllocationKmkId))
                {
                    // When the account is found, its lock type overwrites AllocationLock.
                    kmk = kmkDic[targetHeader.AllocationKmkId];
                    // 振替先科目ロックフラグの取得（科目テーブル）
                    targetHeader.AllocationLock = kmk.KmkLockType == MasterLockType.Locked;
                }

                // ロックフラグが立っているか、部門科目管理区分が科目の場合処理を抜ける
                if ((targetHeader.AllocationLock) || (buManageMode == BuManageMode.NotManage))
                {
                    // A locked account settles the flag, and in NotManage mode departments are
                    // never checked. Otherwise the department lock is read when the mode is All or
                    // the account belongs to KmkGroupAggregateAndBsPL, provided AllocationBuId is
                    // in the department master.
                    return;
                }

                // 部門科目管理区分が仕訳入力の管理科目か、勘定科目が部門計算書科のいづれかの場合
                if ((buManageMode == BuManageMode.All)
                    || ((kmk != null) && (kmk.IsGroupType(KmkAttributeGroupType.KmkGroupAggregateAndBsPL))))
                {
                    // 振替先部門マスターがデータなしの場合処理を抜ける
                    if (buDic.ContainsKey(targetHeader.AllocationBuId))
                    {
                        // 振替先部門ロックフラグの取得（部門テーブル検索）
                        targetHeader.AllocationLock = buDic[targetHeader.AllocationBuId].BuLockType == MasterLockType.Locked;
                    }
                }
            });

            // For each detail, the debit account, the credit account, the debit department and
            // then the credit department are checked in turn, and the first one found locked ends
            // the check with Lock true.
            resultBI.DetailList.ForEach(targetDetail =>
            {
                BEKmk drKmk = null;
                BEKmk crKmk = null;

                // An id of 0 or an account missing from the master leaves drKmk null, which also
                // rules out the debit department check at 460.
                if (targetDetail.Data.DrKmkId != 0 && kmkDic.TryGetValue(targetDetail.Data.DrKmkId, out drKmk))
                {
                    targetDetail.Data.Lock = drKmk.KmkLockType == MasterLockType.Locked;
                    if (targetDetail.Data.Lock) return;
                }
                // This overwrites the false value set by the debit check. For example, with debit
                // account 5 unlocked and credit account 7 locked, Lock goes false and then true,
                // and the detail returns here.
                if (targetDetail.Data.CrKmkId != 0 && kmkDic.TryGetValue(targetDetail.Data.CrKmkId, out crKmk))
                {
                    targetDetail.Data.Lock = crKmk.KmkLockType == MasterLockType.Locked;
                    if (targetDetail.Data.Lock) return;
                }

                // 部門科目管理区分が科目ならば処理を抜ける
                if ((buManageMode == BuManageMode.NotManage))
                {
                    // In NotManage mode the account checks are final, so department ids are
                    // ignored.
                    return;
                }

                // 部門科目管理区分が仕訳入力の管理科目か、勘定科目が部門計算書科目のいづれかの場合
                if (((drKmk != null) && ((buManageMode == BuManageMode.All) || (drKmk.IsGroupType(KmkAttributeGroupType.KmkGroupAggregateAndBsPL))))
                    && (targetDetail.Data.DrBuId != 0))
                {
                    // 部門マスターがデータなしの場合処理を抜ける
                    if (buDic.ContainsKey(targetDetail.Data.DrBuId))
                    {
                        // 部門ロックフラグの取得（部門テーブル検索）
                        targetDetail.Data.Lock = buDic[targetDetail.Data.DrBuId].BuLockType == MasterLockType.Locked;
                        // The debit department is checked only when drKmk was found, DrBuId is
                        // non-zero, and either the mode is All or the account is in
                        // KmkGroupAggregateAndBsPL.
                        if (targetDetail.Data.Lock) return;
                    }
                }
                // 部門マスターを検索し、ロック下限値チェック
                if (((crKmk != null) && ((buManageMode == BuManageMode.All) || (crKmk.IsGroupType(KmkAttributeGroupType.KmkGroupAggregateAndBsPL))))
                    && (targetDetail.Data.CrBuId != 0))
                {
                    // 部門マスターがデータなしの場合処理を抜ける
                    if (buDic.ContainsKey(targetDetail.Data.CrBuId))
                    {
                        // 部門ロックフラグの取得（部門テーブル検索）
                        targetDetail.Data.Lock = buDic[targetDetail.Data.CrBuId].BuLockType == MasterLockType.Locked;
                    }
                }

                // Lock holds the result of the last check that ran; when no master entry matched,
                // it keeps the value from GetDetailList.
                return;
            });

            // The whole resultBI, with lock flags set, is returned; no error status is set for
            // locked rows.
            AccLog.End("BCJournalBook", "ReadOutput", "終了");

            return resultBI;
        }

        /// <summary>
        /// 返却対象伝票の仮摘要一覧取得（金種設定）
        /// </summary>
        /// <param name="beCondition">伝票ID条件画面エンティティ</param>
        /// <param name="buOutputCondition">部門条件画面エンティティ</param>
        /// <param name="kmkOutputCondition">科目条件画面エンティティ</param>
        /// <returns>処理結果</returns>
        [TORMETO.BaseFramework.MethodException(ExceptionVerbType.Other, ErrCode = BCJournalBook.MethodCode_FindOutputCandidate + BCJournalBook.ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidateStampAccounts(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition)
        {
            // Builds the list of (department, account) candidates for StampAccount output, with
            // one DA query per selected department.
            BusinessEntityResult<List<BEOutputCandidate>> resultBE = new BusinessEntityResult<List<BEOutputCandidate>>();

            #region マスター情報同期

            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            // Only the department group cache is synced, because group expansion in
            // CreateOutputCandidateList relies on it.
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());

            if (!syncCacher.SyncCacheLocalMasters())
            {
                resultBE.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                resultBE.InnerResult = syncCacher.Result;
                return resultBE;
            }

            #endregion

            // The method code built here has the same value as FindIdList's.
            BCJournalBookMethodContext method = new BCJournalBookMethodContext(resultBE);
            method.Condition = beCondition;
            method.MethodCode = Code + "052";

            // 個別制約
            method.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The department and account output conditions are checked for null as entities of the
            // condition type, before their spec checks at 530 and 531.
            method.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            method.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, kmkOutputCondition));
            method.Constraints.Add(new ExceptionConstraintCondition(() =>
            {
                // The second argument is false here, whereas FindIdList passes true for the
                // StampAccount type.
                return beCondition.Validate_StampAccounts(false, false);
            }));
            // Both output conditions are spec-checked under the same entity label.
            method.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            method.Constraints.Add(new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));

            // 制約チェック
            resultBE = (BusinessEntityResult<List<BEOutputCandidate>>)method.CheckConstraints();
            if (resultBE.Status == BusinessStatus.Error)
            {
                return resultBE;
            }

            // The condition is adjusted only after all checks pass and before it is converted at
            // 547.
            beCondition.AdjastFromTo();

            // BuManageMode for the conversion comes from Comp, so a retrieval failure returns
            // before any query.
            if (!method.RetrieveComp())
            {
                return resultBE;
            }

            // Any department ids ConvertCondition puts into BuIdList are discarded, because
            // CreateOutputCandidateList clears BuIdList before each department query.
            BEJournalBookIdCondition condition = ConvertCondition(JournalBookFindIdType.StampAccount, beCondition, method.Comp.BuManageMode);
            // Target receives the candidate list already sorted by department selection order and
            // then account selection order.
            resultBE.Target = CreateOutputCandidateList(buOutputCondition, condition, kmkOutputCondition);

            return resultBE;
        }
        /// <summary>
        /// 返却対象伝票の仮摘要一覧取得（固定税区分）
        /// </summary>
        /// <param name="beCondition">伝票ID条件画面エンティティ</param>
        /// <param name="taxClassOutputCondition">税区分条件画面エンティティ</param>
        /// <param name="buOutputCondition">部門条件画面エンティティ</param>
        /// <param name="kmkOutputCondition">科目条件画面エンティティ</param>
        /// <returns>処理結果</returns>
        [TORMETO.BaseFramework.MethodException(ExceptionVerbType.Other, ErrCode = BCJournalBook.MethodCode_FindOutputCandidate + BCJournalBook.ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidateTaxAccount(BEAccCondition beCondition, TaxClassOutputCondition taxClassOutputCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition)
        {
            // 戻り値用
            BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();
            // 制約チェック用メソッドコンテキスト
            BCJournalBookMethodContext methodContext = new BCJournalBookMethodContext(result);

            // 1.部門情報同期
            result = methodContext.SyncCacheBuGroup();

            // 2.同期結果判定
            if (result.Status == BusinessStatus.Error) { return result; }

            // 3.制約チェック（例外的なチェック）
            result = methodContext.ExecuteExceptionFindOutputCandidateTaxAccount(beCondition, taxClassOutputCondition, buOutputCondition, kmkOutputCondition);

            // 4.制約チェック結果判定
            if (result.Status == BusinessStatus.Error) { return result; }

            // 5.データ取得
            result = methodContext.FindOutputCandidateList(beCondition, taxClassOutputCondition, buOutputCondition, kmkOutputCondition);

            // 6.戻り値返却
            return result;
        }
        #endregion // public

        #region internal static（単体テスト用）
        /// <summary>
        /// 検索用伝票ID条件リスト取得
        /// </summary>
        /// <param name="type">検索タイプ</param>
        /// <param name="beCondition">条件エンティティ</param>
        /// <param name="buManageMode">部門科目管理区分</param>
        /// <returns>検索用伝票ID条件リスト取得</returns>
        internal static BEJournalBookIdCondition ConvertCondition(JournalBookFindIdType type, BEAccCondition beCondition, BuManageMode buManageMode)
        {
            // 戻り値設定
            BEJournalBookIdCondition conditionJournalId = new BEJournalBookIdCondition();

            // 処理種別
            conditionJournalId.FindIdType = type;
            // 日付
            conditionJournalId.CalcDateFrom = beCondition.CalcDateFrom;
            // The calculation date and journal class ranges are copied for every type.
            conditionJournalId.CalcDateTo = beCondition.CalcDateTo;
            // 伝票区分
            conditionJournalId.JournalClassFrom = beCondition.JournalClassFrom;
            // From here the fields depend on the type; a type matching none of the three branches
            // gets only the common fields below.
            conditionJournalId.JournalClassTo = beCondition.JournalClassTo;

            // 処理区分ごとの設定
            // 仕訳帳検索条件
            if (type == JournalBookFindIdType.JournalBook)
            {
                // 伝票番号
                conditionJournalId.JournalNumberFrom = beCondition.JournalNumFrom;
                // Journal number, manage class, input user, module and input date are copied only
                // for the JournalBook type.
                conditionJournalId.JournalNumberTo = beCondition.JournalNumTo;
                // 管理区分
                conditionJournalId.ManageClassType = beCondition.ManageClassType;
                // 入力者
                conditionJournalId.InputUser = beCondition.InputUser;
                // 入力モジュール
                conditionJournalId.InputModule = beCondition.InputModule;
                // 入力日
                conditionJournalId.InputDateFrom = beCondition.InputDateFrom;
                // StampAccount copies ManageClassType and Stamp from the condition, while
                // TaxAccount fixes ManageClassType to NoEdit.
                conditionJournalId.InputDateTo = beCondition.InputDateTo;
            }
            // 定型仕訳検索条件
            else if (type == JournalBookFindIdType.StampAccount)
            {
                // 管理区分
                conditionJournalId.ManageClassType = beCondition.ManageClassType;
                // 摘要
                conditionJournalId.Stamp = beCondition.Stamp;
                // 科目Id
                conditionJournalId.KmkId = beCondition.Kmk;
                // 部門マスター
                if (beCondition.BuCondition.BuId != 0)
                {
                    // 部門修練チェック
                    if (beCondition.BuCondition.IsGroup && beCondition.BuCondition.BuGroup != null)
                    {
                        // A group is expanded to its member ids. For example, group 12 expanding
                        // to [3, 4, 5] gives BuIdList [3, 4, 5]. If IsGroup is true but BuGroup is
                        // null, the branch below adds the group's own BuId.
                        conditionJournalId.BuIdList.AddRange(beCondition.BuCondition.BuGroup.ExpandIdList);
                    }
                    else
                    {
                        // A BuId of 0 skips both branches and leaves BuIdList empty, so the
                        // department does not filter the search.
                        conditionJournalId.BuIdList.Add(beCondition.BuCondition.BuId);
                    }
                }
            }
            // 固定税区分検索条件
            else if (type == JournalBookFindIdType.TaxAccount)
            {
                // 管理区分
                conditionJournalId.ManageClassType = ManageClassTypeFlags.NoEdit;
                // 税区分Id
                conditionJournalId.TaxClassId = beCondition.Tax;
                // 科目Id
                conditionJournalId.KmkId = beCondition.Kmk;

                // 部門マスター
                if (beCondition.BuCondition.BuId != 0)
                {
                    // 部門修練チェック
                    if (beCondition.BuCondition.IsGroup && beCondition.BuCondition.BuGroup != null)
                    {
                        // The TaxAccount branch handles departments exactly as the StampAccount
                        // branch does, using the same group expansion rule.
                        conditionJournalId.BuIdList.AddRange(beCondition.BuCondition.BuGroup.ExpandIdList);
                    }
                    else
                    {
                        // When the department is not a group or has no BuGroup, only the single
                        // BuId is added.
                        conditionJournalId.BuIdList.Add(beCondition.BuCondition.BuId);
                    }
                }
            }

            // 伝票ラベル
            conditionJournalId.LabelSetting = beCondition.LabelSetting.Clone();
            // 伝票状態
            conditionJournalId.JournalStateList.Add(JournalState.Rgt);
            // JournalStateList always starts with Rgt, and Deleted is added only when IsDelLine is
            // set, so deleted slips are otherwise excluded.
            if (beCondition.OtherCondition.IsDelLine)
            {
                // With IsDelLine set, both states are in the list.
                conditionJournalId.JournalStateList.Add(JournalState.Deleted);
            }
            // ソート区分
            conditionJournalId.SortOrderType = beCondition.SortOrderType;

            // The mode is stored on the condition itself, while FindIdList passes
            // JournalNumberMode to the DA separately.
            conditionJournalId.BuManageMode = buManageMode;


            // LabelSetting was cloned, so later changes to the returned condition's label do not
            // reach beCondition.LabelSetting through this copy.
            return conditionJournalId;
        }
        #endregion // internal static

        #region private
        /// <summary>
        /// 返却対象伝票の仮摘要一覧作成
        /// </summary>
        /// <param name="buOutputCondition">部門条件画面エンティティ</param>
        /// <param name="beCondition">検索用伝票ID条件</param>
        /// <param name="kmkOutputCondition">科目条件画面エンティティ</param>
        /// <returns>仮摘要一覧</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(BuOutputCondition buOutputCondition, BEJournalBookIdCondition beCondition, KmkOutputCondition kmkOutputCondition)
        {
            // Candidates are collected per department in buConditionList order and sorted at the
            // end.
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();

            List<BuCondition> buConditionList = new List<BuCondition>();

            // 選択タイプが全部の場合
            if (buOutputCondition.SelectType == SelectType.ALL)
            {
                // Selecting all departments becomes a single non-group entry with BuId 0, which
                // leaves BuIdList empty at 730 to 749, so the query is not filtered by department.
                buConditionList.Add(new BuCondition() { IsGroup = false, BuId = 0 });
            }
            else
            {
                // Otherwise the selected departments are used as given, groups included.
                buConditionList.AddRange(buOutputCondition.BuIdList);
            }

            List<int> kmkIdList = new List<int>();
            // Selecting all accounts leaves kmkIdList empty, and an empty list means one candidate
            // per department instead of one per account.
            if (kmkOutputCondition.SelectType != SelectType.ALL)
            {
                kmkIdList.AddRange(kmkOutputCondition.KmkIdList);
            }

            // One DA instance is reused for every department query.
            DAJournalBook daJournalBook = DAFactory.Instance.CreateDaJournalBook();

            // The group dictionary is keyed by group id and is consulted only for entries with
            // IsGroup set.
            Dictionary<int, BEBuGroup> beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

            buConditionList.ForEach(buCondition =>
            {
                // beCondition is one shared object reused for every department, so BuIdList must
                // be emptied first or ids would pile up from earlier iterations.
                beCondition.BuIdList.Clear();

                if (buCondition.IsGroup)
                {
                    if (!beBuGroups.ContainsKey(buCondition.BuId))
                    {
                        // A group missing from the loaded dictionary produces no query and no
                        // candidate.
                        return;
                    }

                    BEBuGroup beBuGroup = beBuGroups[buCondition.BuId];
                    if (beBuGroup.ExpandIdList.Count == 0)
                    {
                        // A group that expands to no departments is skipped in the same way,
                        // rather than being queried without a department filter.
                        return;
                    }

                    beCondition.BuIdList.AddRange(beBuGroup.ExpandIdList);
                }
                else if (buCondition.BuId > 0)
                {
                    // A non-group entry with BuId 0 or less adds nothing, giving the unfiltered
                    // query.
                    beCondition.BuIdList.Add(buCondition.BuId);
                }

                // The query returns the account ids used under the current department filter.
                List<int> usedKmkIdList = daJournalBook.SelectUsedKmkId(beCondition);
                if (kmkIdList.Count > 0)
                {
                    usedKmkIdList.ForEach(kmkId =>
                    {
                        // Used accounts outside the selected list are dropped. For example, with a
                        // selection of [30, 10] and used accounts [10, 20, 30], the candidates are
                        // 10 and 30.
                        if (kmkIdList.Count > 0 && !kmkIdList.Contains(kmkId))
                        {
                            return;
                        }

                        outputCandidateList.Add(new BEOutputCandidate() { Bu = buCondition, Kmk = kmkId });
                    });
                }
                else
                {
                    if (usedKmkIdList.Count > 0)
                    {
                        // With no account selection, a department yields one candidate with no Kmk
                        // set, and only when it has at least one used account.
                        outputCandidateList.Add(new BEOutputCandidate() { Bu = buCondition });
                    }
                }
            });

            Dictionary<BuCondition, int> buDic = new Dictionary<BuCondition, int>();

            int cnt = 0;
            // Each department is mapped to its position in the selection, and Add throws if the
            // same BuCondition key appears twice.
            buConditionList.ForEach(target => buDic.Add(target, cnt++));

            Dictionary<int, int> kmkDic = new Dictionary<int, int>();
            cnt = 0;
            // Account positions follow the selection order, so the selected ids must be distinct
            // or Add throws.
            kmkIdList.ForEach(target => kmkDic.Add(target, cnt++));

            outputCandidateList.Sort((beCandidate1, beCandidate2) =>
            {
                int ret = 0;

                // Candidates are ordered first by department position. For example, departments
                // [A, B] and selection [30, 10] sort (B,10), (A,10), (A,30) into (A,30), (A,10),
                // (B,10).
                ret = buDic[beCandidate1.Bu] - buDic[beCandidate2.Bu];
                if (ret != 0) { return ret; }

                if (kmkIdList.Count > 0)
                {
                    ret = kmkDic[beCandidate1.Kmk] - kmkDic[beCandidate2.Kmk];
                    if (ret != 0) { return ret; }
                }

                // With no account selection, each department has at most one candidate, so the
                // department position alone decides the order.
                return 0;
            });

            // The result can be empty when no department has any used account.
            return outputCandidateList;
        }
        #endregion // private
        #endregion // メソッド
    }
    #endregion // 仕訳帳用処理
}
