/*
 * Implements the general ledger business component. FindIdList gets journal IDs and an opening
 * ZenZan balance for one ledger condition. ReadOutput loads the detail rows for such an ID list,
 * reshapes sundry rows and sets lock flags. FindOutputCandidate lists the Bu/Kmk/Hojo/currency
 * combinations that have output. FindNeighbor returns the next or previous Kmk or Hojo ID. Each
 * public method first refreshes local master caches, then runs a constraint list on a
 * BCGeneralLedgerMethodContext, and returns early on any error. The condition builders
 * CreateZanCalcCondition and CreateGeneralLedgerIdListCondition are shared so that balance
 * calculations and DA queries use the same ranges and filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessEntity;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 総勘定元帳用ビジネスロジッククラスです。
    /// </summary>
    [TORMETO.BaseFramework.ExceptionContext(Name, Code, TORMETO.BaseFramework.ServerLayerType.BusinessComponent)]
    [TORMETO.BaseFramework.LoggingContext]
    [TORMETO.BaseFramework.SessionContext]
    public class BCGeneralLedger : System.ContextBoundObject, IBCGeneralLedger
    {
        #region コンポーネント情報
        /// <summary>
        /// コンポーネント名
        /// </summary>
        internal const string Name = "総勘定元帳";

        /// <summary>
        /// コンポーネントコード
        /// </summary>
        internal const string Code = "BCGLE"; 
        #endregion

        #region 例外メソッドコード
        /// <summary>
        /// 例外メソッドコード共通
        /// </summary>
        internal const string ExpErrCode = "900";
        
        /// <summary>
        /// IDリスト取得メソッドコード
        /// </summary>
        internal const string MethodCode_FindIdList = "BCGLE052";

        /// <summary>
        /// 出力メソッドコード
        /// </summary>
        internal const string MethodCode_ReadOutput = "BCGLE081";
        
        /// <summary>
        /// 出力候補取得メソッドコード
        /// </summary>
        internal const string MethodCode_FindOutputCandidate = "BCGLE450";
        
        /// <summary>
        /// 次科目、次補助科目取得メソッドコード
        /// </summary>
        private const string MethodCode_FindNeighbor = "BCGLE053";
        #endregion

        #region IBCGeneralLedger メンバ

        /// <summary>
        /// 総勘定元帳明細のＩＤリストを取得する。
        /// </summary>
        /// <param name="type">元帳種類</param>
        /// <param name="beCondition">総勘定の計算条件</param>
        /// <returns>ＩＤリスト取得結果</returns>
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Other, ErrCode = MethodCode_FindIdList + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.NotSupported)]
        public BIGeneralLedgerIdListResult FindIdList(GeneralLedgerFindIdType type, BEAccCondition beCondition)
        {
            // The steps run in a fixed order: cache sync, constraint checks, an optional
            // full-period balance gate, the ID query, then the ZenZan balance calculation. Each
            // failure returns the partly built result at once.
            AccLog.Start("総勘定集計", "BCGeneralLedger", "FindIdList", "開始");

            var result = new BIGeneralLedgerIdListResult();

            // The master caches are synced before any constraint is built. If a sync fails, no
            // constraint or query runs.
            var syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new HojoSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            // The AreaUser cache is needed only for the FD ledger with additional columns, which
            // is the same case that later checks ForeignCurrency.
            if (type == GeneralLedgerFindIdType.FDWithAdditionalColumns)
            {
                syncCacher.SyncCachers.Add(new AreaUserSyncCacher());
            }

            AccLog.Lap("マスター同期開始");
            if (!syncCacher.SyncCacheLocalMasters())
            {
                // Only the part of the sync error code after its first eight characters is kept.
                // The full sync result is attached as InnerResult so the caller can see the
                // underlying failure.
                result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                result.InnerResult = syncCacher.Result;
                return result;
            }
            AccLog.Lap("マスター同期終了");

            var methodContext = new BCGeneralLedgerMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindIdList;

            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // FD with additional columns uses its own validation. Every other type is validated
            // through Validate_GeneralLeger with the ledger type.
            if (type != GeneralLedgerFindIdType.FDWithAdditionalColumns)
            {
                methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_GeneralLeger(type, true, false)));
            }
            else
            {
                methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_GeneralLeger_FDReg(true, false)));
            }
            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.Kmk, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            // Hojo existence is checked only for the two Hojo-based ledger types, because only
            // those copy Hojo into the query condition (see CreateGeneralLedgerIdListCondition).
            if (type == GeneralLedgerFindIdType.KaikeiWithHojo || type == GeneralLedgerFindIdType.KaikeiWithAdditionalColumns)
            {
                methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.Hojo, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            }
            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            if (type == GeneralLedgerFindIdType.FDWithAdditionalColumns)
            {
                // The currency reference check matches CreateGeneralLedgerIdListCondition, which
                // sets ForeignCurrencyId only for this type.
                methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.ForeignCurrency, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            }

            methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.Kmk, ConstraintRefMasterLockRefMaster.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
            methodContext.Constraints.Add(new ConstraintRefMasterLockBuPLSpecifiedKmk());

            methodContext.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintBuKmkConsistencyPL(ConstraintBuKmkConsistencyPL.EntityType.Condition));

            methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExists());

            // For Cash and Bank ledgers, this rejects a condition Kmk outside the matching
            // attribute group (see ConstraintLedgerTypeAndKmk at the end of the class).
            methodContext.Constraints.Add(new ConstraintLedgerTypeAndKmk(type));

            result = (BIGeneralLedgerIdListResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            AccLog.Lap("制約チェック完了");

            // Any positive ForeignCurrency switches both balance calculations below to the
            // per-currency CalcWay and also fills FCZenZan.
            bool hasForeignCurrencyId = beCondition.ForeignCurrency > 0;

            List<BEGeneralLedgerId> idList;

            // FD and KaikeiWithAdditionalColumns are not in this list, so the IsZan gate below
            // never applies to them.
            if (type == GeneralLedgerFindIdType.Kaikei || type == GeneralLedgerFindIdType.Cash || type == GeneralLedgerFindIdType.Bank || 
                type == GeneralLedgerFindIdType.KaikeiWithHojo || type == GeneralLedgerFindIdType.FDWithAdditionalColumns)
            {
                // With IsZan set, the balance is calculated over the company's whole period (isZan
                // = true). If there is no row, or the first row's ZenZanMoney is 0, the method
                // returns a non-error result with IdList never assigned.
                if (beCondition.OtherCondition.IsZan)
                {
                    AccLog.Lap("期末残取得開始");
                    var zanResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(CreateZanCalcCondition(type, beCondition, true, methodContext.Comp, hasForeignCurrencyId), methodContext.Comp);
                    if (zanResult.Status == BusinessStatus.Error)
                    {
                        // For an error code built like this class's own, e.g. "BCGLE052900",
                        // Substring(8, 3) yields "900". The code is recorded as a constraint error
                        // on the context, so it lands in result.
                        methodContext.SetConstraintError(zanResult.ErrorCode.Substring(8, 3), zanResult.ErrorMessage);
                        result.InnerResult = zanResult;
                        return result;
                    }

                    // Only the first target row decides the gate. Any further rows returned by the
                    // calculation are not looked at.
                    if (zanResult.Target.Count == 0 || zanResult.Target[0].ZenZanMoney == 0)
                    {
                        return result;
                    }
                    AccLog.Lap("期末残取得終了");
                }
            }

            AccLog.Lap("IDリスト取得");
            // The ID query uses the condition's own date, journal class, Kmk/Hojo, Bu and filter
            // settings, built by CreateGeneralLedgerIdListCondition.
            idList = DAFactory.Instance.CreateDAGeneralLedger().SelectIdList(CreateGeneralLedgerIdListCondition(type, beCondition));
            AccLog.Lap("IDリスト取得完了");

            // ZenZan is skipped when a label filter is set. It is also skipped when IsJournal is
            // set and no IDs were found, so in those cases result.ZenZan keeps its default value.
            if (beCondition.LabelSetting.IsEmpty
                && !(beCondition.OtherCondition.IsJournal && idList.Count == 0))
            {
                // isZan = false, so this calculation uses the condition's own date and journal
                // class range and only the DebitBalance flag.
                var zanResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(CreateZanCalcCondition(type, beCondition, false, methodContext.Comp, hasForeignCurrencyId), methodContext.Comp);
                if (zanResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(zanResult.ErrorCode.Substring(8, 3), zanResult.ErrorMessage);
                    result.InnerResult = zanResult;
                    return result;
                }

                if (zanResult.Target.Count > 0)
                {
                    // Only the first returned row supplies ZenZan. FCZenZan is copied only when a
                    // currency was given, so it stays at its default otherwise.
                    result.ZenZan = zanResult.Target[0].ZenZanMoney;
                    if (hasForeignCurrencyId)
                    {
                        result.FCZenZan = zanResult.Target[0].ZenZanFCMoney;
                    }
                }
            }

            // IdList is assigned only on this success path. Every earlier return leaves it at
            // whatever the result's constructor set.
            result.IdList = idList;

            AccLog.End("BCGeneralLedger", "FindIdList", "終了");
            return result;
        }

        /// <summary>
        /// 総勘定元帳を出力する。
        /// </summary>
        /// <param name="idList">ＩＤリスト取得結果</param>
        /// <param name="condition">総勘定の計算条件</param>
        /// <param name="isFDReg">FD登録処理の乙仲算出制御フォーマット番号用であればtrue、それ以外ならfalse</param>
        /// <returns>出力結果</returns>
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Other, ErrCode = MethodCode_ReadOutput + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.NotSupported)]
        public BIGeneralLedgerResult ReadOutput(List<BEGeneralLedgerId> idList, BEGeneralLedgerCalculateCondition condition, bool isFDReg)
        {
            // Expects the ID list produced by FindIdList (the BEGeneralLedgerId items of its
            // IdList). Rows are loaded for exactly those IDs and then filtered, expanded and
            // lock-flagged in place.
            AccLog.Lap("BCGeneralLedger ReadOutput() 開始");

            var result = new BIGeneralLedgerResult();

            var syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            if (isFDReg)
            {
                syncCacher.SyncCachers.Add(new AreaUserSyncCacher());
            }

            if (!syncCacher.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                result.InnerResult = syncCacher.Result;
                return result;
            }
            AccLog.Lap("BCGeneralLedger ReadOutput() SyncCacheLocalMasters終了");
            
            var methodContext = new BCGeneralLedgerMethodContext(result);
            // Targets feeds the two collection constraints. SetEntityName supplies the entity
            // label those constraints use.
            methodContext.Targets = idList;
            methodContext.Condition = condition;
            methodContext.SetEntityName("伝票ID");
            methodContext.MethodCode = MethodCode_ReadOutput;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEGeneralLedgerId>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEGeneralLedgerId>());
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => condition.Validate()));

            result = (BIGeneralLedgerResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            AccLog.Lap("BCGeneralLedger ReadOutput() 制約チェック完了");

            // Comp is needed below for DefaultKmkAttributePattern and BuManageMode. If it cannot
            // be loaded, the result returns with no DataList.
            if (!methodContext.RetrieveComp())
            {
                return result;
            }
            AccLog.Lap("BCGeneralLedger ReadOutput() 会社基本取得完了");

            var da = DAFactory.Instance.CreateDAGeneralLedger();
            // DataList holds the raw rows in the order the DA returns them. Every later step edits
            // this list in place.
            result.DataList = da.SelectData(idList, isFDReg);
            AccLog.Lap("BCGeneralLedger ReadOutput() DA終了");

            // This stays empty unless sundry separation is on together with a label or summary
            // filter. ReplaceAndInsertSundryDataList uses it to drop unsplittable sundry parents
            // that fail the filter.
            List<BEGeneralLedgerData> addedDataList = new List<BEGeneralLedgerData>();
            if (condition.IsSeparatedSundry
                && (!condition.LabelSetting.IsEmpty || !string.IsNullOrEmpty(condition.RemString1) || !string.IsNullOrEmpty(condition.RemString2)))
            {
                // The database collation is loaded before filtering so that StringTool.Contains
                // compares label and summary text the way the database would.
                methodContext.RetrieveDatabaseCollation();

                addedDataList = result.DataList.Except(this.GetSatisfiedData(result.DataList, condition, methodContext.CollationType)).ToList();
                result.DataList.RemoveAll(item => item.MatchTaxClassId != 0 && addedDataList.Contains(item));
            }
            
            // The Kmk list is needed both to find the sundry Kmk and to build the lock lookup.
            // UseMode and the company's default attribute pattern restrict which Kmk are returned.
            var kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition{Pattern = methodContext.Comp.DefaultKmkAttributePattern, UseMode = true, ByCache = true});
            if (kmkResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }
            var buResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition{ByCache = true});
            if (buResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(buResult.ErrorCode.Substring(8), buResult.ErrorMessage);
                result.InnerResult = buResult;
                return result;
            }

            if (condition.IsSeparatedSundry || condition.IsShownBreakdownOfSundry)
            {
                // Single throws if no Kmk, or more than one Kmk, has this KmkAttributeLinkNumber.
                // The match is passed on as the sundry Kmk.
                var sundryKmk = kmkResult.Target.Single(kmk => kmk.KmkAttributeLinkNumber == 19900010);
                this.ReplaceAndInsertSundryDataList(result, sundryKmk, condition, addedDataList, methodContext.CollationType, isFDReg);
            }

            // ToDictionary throws if two returned masters share an Id. Rows whose KmkId or BuId is
            // missing from these dictionaries are simply treated as not locked by that master.
            var kmkDic = kmkResult.Target.ToDictionary(target => target.Id);
            var buDic = buResult.Target.ToDictionary(target => target.Id);
            // Collects one header per JournalHeaderId, keeping the first row's header. The header
            // is then cleared on every row, so each header goes out once in HeaderList instead of
            // once per row.
            var headerDic = new Dictionary<int, BEGeneralLedgerHeader>();
            var buManageMode = methodContext.Comp.BuManageMode;
            result.DataList.ForEach(data => {
                if (!headerDic.ContainsKey(data.JournalHeaderId))
                {
                    headerDic.Add(data.JournalHeaderId, data.Header);
                }
                data.Header = null;
                
                BEKmk kmk = null;
                kmkDic.TryGetValue(data.KmkId, out kmk);

                BEKmk matchKmk = null;
                if (data.MatchKmkId != 0)
                {
                    kmkDic.TryGetValue(data.MatchKmkId, out matchKmk);
                }

                // && binds tighter than ||, so the row is locked when its own Kmk or its matching
                // Kmk is locked. A MatchKmkId of 0 is never looked up.
                data.Lock = kmk != null && kmk.KmkLockType == MasterLockType.Locked || matchKmk != null && matchKmk.KmkLockType == MasterLockType.Locked;

                // Once a Kmk lock is found, or when Bu is not managed, the Bu checks are skipped
                // and Lock keeps its value.
                if (data.Lock || buManageMode == BuManageMode.NotManage)
                {
                    return;
                }

                // The row's own Bu counts only when every Kmk is Bu-managed or the row's Kmk is in
                // the DL group. The assignment replaces the false Lock value left from the Kmk
                // check.
                if ((buManageMode == BuManageMode.All || (kmk != null && kmk.IsGroupType(KmkAttributeGroupType.DL))) && buDic.ContainsKey(data.BuId))
                {
                    data.Lock = buDic[data.BuId].BuLockType == MasterLockType.Locked;
                    if (data.Lock)
                    {
                        return;
                    }
                }

                // The matching side is checked the same way, but only when MatchBuId is non-zero.
                // Its result becomes the final Lock.
                if (data.MatchBuId != 0
                    && (buManageMode == BuManageMode.All || (matchKmk != null && matchKmk.IsGroupType(KmkAttributeGroupType.DL)))
                    && buDic.ContainsKey(data.MatchBuId))
                {
                    data.Lock = buDic[data.MatchBuId].BuLockType == MasterLockType.Locked;
                }
            });

            // The header order follows the dictionary's enumeration of Values, not the row order.
            result.HeaderList = headerDic.Values.ToList();

            AccLog.Lap("BCGeneralLedger ReadOutput() 終了");

            return result;
        }

        /// <summary>
        /// Returns the rows that pass the label filter and the summary-text filter. Each filter is
        /// added to a deferred LINQ chain, and the chain is materialized once by ToList at the end.
        /// </summary>
        private List<BEGeneralLedgerData> GetSatisfiedData(IEnumerable<BEGeneralLedgerData> dataList, BEGeneralLedgerCalculateCondition condition, DatabaseCollationType collation)
        {
            var resultList = dataList;

            if (!condition.LabelSetting.IsEmpty)
            {
                // An empty IdList with IncludeNoLabel off gives an empty set, which accepts every
                // LabelId. IncludeNoLabel adds 0 so rows without a label also pass.
                var labelIdSet = new HashSet<int>(condition.LabelSetting.IdList);
                if (condition.LabelSetting.IncludeNoLabel)
                {
                    labelIdSet.Add(0);
                }

                // Example: IdList {4}, IncludeNoLabel on, Text "A". A row needs LabelId 4 or 0 and
                // a LabelString containing "A" under the given collation.
                resultList = resultList.Where(item =>
                    (labelIdSet.Count == 0 || labelIdSet.Contains(item.LabelId))
                    && (string.IsNullOrEmpty(condition.LabelSetting.Text) || StringTool.Contains(item.LabelString, condition.LabelSetting.Text, collation)));
            }

            // With both strings set, RemType Both requires the Summary to contain both, and Either
            // requires at least one. Any other RemType leaves the rows unfiltered by summary.
            if (!string.IsNullOrEmpty(condition.RemString1) && !string.IsNullOrEmpty(condition.RemString2))
            {
                if (condition.RemType == RemType.Both)
                {
                    resultList = resultList.Where(item => StringTool.Contains(item.Summary, condition.RemString1, collation) && StringTool.Contains(item.Summary, condition.RemString2, collation));
                }
                else if (condition.RemType == RemType.Either)
                {
                    resultList = resultList.Where(item => StringTool.Contains(item.Summary, condition.RemString1, collation) || StringTool.Contains(item.Summary, condition.RemString2, collation));
                }
            }
            else if (!string.IsNullOrEmpty(condition.RemString1))
            {
                resultList = resultList.Where(item => StringTool.Contains(item.Summary, condition.RemString1, collation));
            }
            else if (!string.IsNullOrEmpty(condition.RemString2))
            {
                resultList = resultList.Where(item => StringTool.Contains(item.Summary, condition.RemString2, collation));
            }

            return resultList.ToList();
        }

        /// <summary>
        /// 諸口の明細を検索条件を満たしている内訳明細に置き換えるか、結果から除去するか、内訳明細を挿入する。
        /// </summary>
        /// <param name="result">結果オブジェクト</param>
        /// <param name="sundry">諸口科目</param>
        /// <param name="condition">条件</param>
        /// <param name="addedDataList">検索条件を満たさない明細リスト</param>
        /// <param name="collation">照合順設定</param>
        /// <param name="isFDReg">FD登録処理の乙仲算出制御フォーマット番号用であればtrue、それ以外ならfalse</param>
        private void ReplaceAndInsertSundryDataList(BIGeneralLedgerResult result, BEKmk sundry, BEGeneralLedgerCalculateCondition condition, List<BEGeneralLedgerData> addedDataList, DatabaseCollationType collation, bool isFDReg)
        {
            // Parent rows are those whose matching Kmk is the sundry Kmk and whose MatchTaxClassId
            // is 0. Their breakdown rows are fetched in one DA call and grouped by
            // ParentSundryJounalId.
            var targetDataList = result.DataList.Where(data => data.MatchKmkId == sundry.Id && data.MatchTaxClassId == 0).ToList();
            var targetToBreakdownLookup = DAFactory.Instance.CreateDAGeneralLedger().SelectBreakdownOfSundry(targetDataList, sundry.Id, isFDReg).ToLookup(target => target.ParentSundryJounalId);
            foreach (var group in targetToBreakdownLookup)
            {
                // The index is looked up again for each group. This keeps it valid after earlier
                // groups have inserted or removed rows. Breakdown rows are excluded from the
                // search so only the parent itself is matched.
                var index = result.DataList.FindIndex(parent => !parent.IsBreakdownSundry && parent.JournalDataId == group.Key);                
                if (condition.IsSeparatedSundry)
                {
                    // When the breakdown is splittable, the parent is replaced at the same
                    // position by its filter-passing breakdown rows, each turned around by
                    // CreateSeparatedData. The continue stops them from also being inserted as a
                    // breakdown below.
                    if (this.CanSeparateShokuchi(group, result.DataList[index], condition.KmkId, condition.IsInTax))
                    {
                        var separatedDataItems = this.GetSatisfiedData(group, condition, collation).Select(item => this.CreateSeparatedData(item, result.DataList[index])).ToList();
                        result.DataList.RemoveAt(index);
                        result.DataList.InsertRange(index, separatedDataItems);
                        continue;
                    }
                    else if (addedDataList.Exists(data => data.JournalDataId == result.DataList[index].JournalDataId))
                    {
                        result.DataList.RemoveAt(index);
                        continue;
                    }
                }

                if (condition.IsShownBreakdownOfSundry)
                {
                    // The raw breakdown rows go directly after the parent, in the order the DA
                    // returned them.
                    result.DataList.InsertRange(index + 1, group);
                }
            }
        }

        /// <summary>
        /// 諸口を内訳に分離できるかを確認する。
        /// </summary>
        /// <param name="dataList">確認する内訳明細リスト</param>
        /// <param name="parent">親となる明細</param>
        /// <param name="kmkId">条件指示の科目</param>
        /// <param name="isInTax">条件指定画面の「税込表示」</param>
        private bool CanSeparateShokuchi(IEnumerable<BEGeneralLedgerData> dataList, BEGeneralLedgerData parent, int kmkId, bool isInTax)
        {
            // Every breakdown row must match the condition's Kmk and carry a non-zero
            // MatchTaxClassId. Otherwise the parent stays unsplit.
            if (!dataList.All(item => item.MatchKmkId == kmkId && item.MatchTaxClassId != 0))
            {
                return false;
            }

            // Without tax on the parent, the breakdown is compared tax-included. Example: parent
            // Money 1100, TaxMoney 0 against rows (1000, 100) gives 1100 = 1100, so the split is
            // allowed.
            if (parent.TaxMoney == 0)
            {
                return (parent.Money + parent.TaxMoney).Equals(dataList.Sum(item => item.Money + item.TaxMoney));
            }
            else
            {
                // With tax on the parent, isInTax picks the comparison. Example: parent 1000 + 100
                // tax against rows with Money 600 and 400 matches when isInTax is false (1000 =
                // 1000).
                var parentValue = isInTax ? (parent.Money + parent.TaxMoney) : parent.Money;
                var breakdownValue = isInTax ? dataList.Sum(item => item.Money + item.TaxMoney) : dataList.Sum(item => item.Money);

                return parentValue.Equals(breakdownValue);
            }
        }

        /// <summary>
        /// 諸口を分離した明細データを作成する。
        /// </summary>
        /// <param name="data">分離する諸口の内訳明細</param>
        /// <param name="parent">親となる明細</param>
        /// <returns>作成した明細</returns>
        private BEGeneralLedgerData CreateSeparatedData(BEGeneralLedgerData data, BEGeneralLedgerData parent)
        {
            // The clone comes from CloneBySerializer, so edits here do not touch the breakdown row
            // left in the DA result.
            var separatedData = (BEGeneralLedgerData)data.CloneBySerializer();

            // Journal identity, Dr/Cr mode, tax handling and Stamp come from the parent, so the
            // new row takes the parent's place in the ledger.
            separatedData.JournalDataId = parent.JournalDataId;
            separatedData.DrCrMode = parent.DrCrMode;
            separatedData.TaxCalcMode = parent.TaxCalcMode;
            separatedData.TaxKmkId = parent.TaxKmkId;
            separatedData.Stamp = parent.Stamp;
            separatedData.IsBreakdownSundry = false;
            // Each own/Match pair (Bu, Kmk, Hojo, TaxClass) is swapped. The breakdown's matching
            // side therefore becomes this row's own side.
            separatedData.BuId = data.MatchBuId;
            separatedData.MatchBuId = data.BuId;
            separatedData.KmkId = data.MatchKmkId;
            separatedData.MatchKmkId = data.KmkId;
            separatedData.HojoId = data.MatchHojoId;
            separatedData.MatchHojoId = data.HojoId;
            separatedData.TaxClassId = data.MatchTaxClassId;
            separatedData.MatchTaxClassId = data.TaxClassId;
            // This mirrors the tax-included comparison in CanSeparateShokuchi. Example: breakdown
            // 1000 + 100 tax under an untaxed parent becomes Money 1100 and TaxMoney 0.
            if (parent.TaxMoney == 0)
            {
                separatedData.Money = data.Money + data.TaxMoney;
                separatedData.TaxMoney = 0;
            }

            return separatedData;
        }

        /// <summary>
        /// 出力候補を取得する。
        /// </summary>
        /// <param name="type">元帳種類</param>
        /// <param name="beCondition">計算条件</param>
        /// <param name="buOutputCondition">部出力条件</param>
        /// <param name="kmkOutputCondition">科目出力条件</param>
        /// <param name="hojoOutputCondition">補助出力条件</param>
        /// <param name="fcOutputCondition">外貨出力条件</param>
        /// <returns>出力候補リスト</returns>
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Other, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(GeneralLedgerFindIdType type, BEAccCondition beCondition,
            BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition, HojoOutputCondition hojoOutputCondition, ForeignCurrencyOutputCondition fcOutputCondition)
        {
            // Only the BuGroup cache is synced (plus AreaUser for FD with additional columns).
            // Candidate building later loads Bu groups through BCReportTool.LoadBuGroup.
            var result = new BusinessEntityResult<List<BEOutputCandidate>>();

            var syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (type == GeneralLedgerFindIdType.FDWithAdditionalColumns)
            {
                syncCacher.SyncCachers.Add(new AreaUserSyncCacher());
            }

            if (!syncCacher.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                result.InnerResult = syncCacher.Result;
                return result;
            }

            var methodContext = new BCGeneralLedgerMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindOutputCandidate;

            // All four output conditions must be non-null and pass their own spec checks. Spec
            // errors are reported under the label given as the second argument.
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, kmkOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, hojoOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, fcOutputCondition));
            if (type == GeneralLedgerFindIdType.FDWithAdditionalColumns)
            {
                // Validation here passes false as the first flag, where FindIdList and
                // FindNeighbor pass true.
                methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_GeneralLeger_FDReg(false, false)));
            }
            else
            {
                methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_GeneralLeger(type, false, false)));

            }
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(hojoOutputCondition, "条件指示"));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(fcOutputCondition, "条件指示"));

            result = (BusinessEntityResult<List<BEOutputCandidate>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // CreateOutputCandidateList uses Comp for the full-period balance range, so Comp must
            // be loaded first.
            if (!methodContext.RetrieveComp())
            {
                return result;
            }

            // beCondition is modified by CreateOutputCandidateList; its Kmk, Hojo, ForeignCurrency
            // and BuCondition differ afterwards.
            result.Target = this.CreateOutputCandidateList(type, beCondition, methodContext.Comp, buOutputCondition, kmkOutputCondition, hojoOutputCondition, fcOutputCondition);

            return result;
        }

        /// <summary>
        /// 次科目、次補助科目を取得する
        /// </summary>
        /// <param name="type">元帳種類</param>
        /// <param name="condition">総勘定の計算条件</param>
        /// <param name="next">次の総勘定を選択する時はtrue、前の総勘定を選択する時はfalse</param>
        /// <param name="reserveKmkHojoIdList">特殊キー対象の科目・補助科目ＩＤ</param>
        /// <returns>選択された科目・補助科目ＩＤ</returns>
        [TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Other, ErrCode = MethodCode_FindNeighbor + ExpErrCode)]
        [TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.NotSupported)]
        public BusinessIntResult FindNeighbor(GeneralLedgerFindIdType type, BEAccCondition condition, bool next, List<int> reserveKmkHojoIdList)
        {
            // Returns the ID of the nearest Kmk (or Hojo) after the one in the condition, in the
            // direction set by next, that has journal data or a non-zero balance. The result is 0
            // when there is none.
            AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() 開始");
            // 科目の属性グループ
            KmkAttributeGroupType groupType = KmkAttributeGroupType.No;
            // Cash and Bank set a Kmk attribute group filter and then jump to the shared body. The
            // other listed types keep groupType No, so no group filter applies.
            switch (type)
            {
                case GeneralLedgerFindIdType.Cash:
                    groupType = KmkAttributeGroupType.GenkinTeiki;
                    goto case GeneralLedgerFindIdType.Kaikei;

                case GeneralLedgerFindIdType.Bank:
                    groupType = KmkAttributeGroupType.DSDST;
                    goto case GeneralLedgerFindIdType.Kaikei;

                case GeneralLedgerFindIdType.Kaikei:
                case GeneralLedgerFindIdType.KaikeiWithHojo:
                case GeneralLedgerFindIdType.FD:
                case GeneralLedgerFindIdType.KaikeiWithAdditionalColumns:
                case GeneralLedgerFindIdType.FDWithAdditionalColumns:
                    {
                        var result = new BusinessIntResult();

                        var syncCacher = new BCReportLocalMastersSyncCacher();
                        syncCacher.SyncCachers.Add(new KmkSyncCacher());
                        syncCacher.SyncCachers.Add(new HojoSyncCacher());
                        syncCacher.SyncCachers.Add(new BuSyncCacher());
                        syncCacher.SyncCachers.Add(new BuGroupSyncCacher());

                        AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() マスター同期開始");
                        if (!syncCacher.SyncCacheLocalMasters())
                        {
                            result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                            result.InnerResult = syncCacher.Result;
                            return result;
                        }
                        AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() マスター同期完了");

                        var methodContext = new BCGeneralLedgerMethodContext(result);
                        methodContext.Condition = condition;
                        methodContext.MethodCode = MethodCode_FindNeighbor;
                        methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
                        // Every type here is validated with Validate_GeneralLeger, including the
                        // FD types that FindIdList validates with Validate_GeneralLeger_FDReg.
                        methodContext.Constraints.Add(new ExceptionConstraintCondition(() => condition.Validate_GeneralLeger(type, true, false)));
                        methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.Kmk, ConstraintExsistRefMasterCondition.ConditionType.Condition));
                        if (type == GeneralLedgerFindIdType.KaikeiWithHojo || type == GeneralLedgerFindIdType.KaikeiWithAdditionalColumns)
                        {
                            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.Hojo, ConstraintExsistRefMasterCondition.ConditionType.Condition));
                        }
                        methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));

                        methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));
                        methodContext.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
                        methodContext.Constraints.Add(new ConstraintRefMasterLockBuPLSpecifiedKmk());

                        methodContext.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
                        methodContext.Constraints.Add(new ConstraintBuKmkConsistencyPL(ConstraintBuKmkConsistencyPL.EntityType.Condition));

                        methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExists());
                        
                        result = (BusinessIntResult)methodContext.CheckConstraints();
                        if (result.Status == BusinessStatus.Error)
                        {
                            return result;
                        }
                        AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() 制約チェック完了");

                        // 科目か補助科目か(true:科目、false:補助科目)
                        bool isKmk = (type == GeneralLedgerFindIdType.Kaikei || type == GeneralLedgerFindIdType.Cash || type == GeneralLedgerFindIdType.Bank || type == GeneralLedgerFindIdType.FD || type == GeneralLedgerFindIdType.FDWithAdditionalColumns);

                        // 部マスタ
                        List<BEBu> buList = null;
                        // A Bu list already held by the context is reused. Otherwise it is loaded
                        // from the cache.
                        if (methodContext.BuList == null)
                        {
                            var buResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition {ByCache = true});
                            if (buResult.Status == BusinessStatus.Error)
                            {
                                methodContext.SetConstraintError(buResult.ErrorCode.Substring(8, 3), buResult.ErrorMessage);
                                result.InnerResult = buResult;
                                return result;
                            }
                            buList = buResult.Target;
                        }
                        else
                        {
                            buList = methodContext.BuList;
                        }
                        AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() 部取得完了");

                        // ロックされた部が存在するか?
                        bool isExistLockBu = buList.Exists(target => target.BuLockType == MasterLockType.Locked);

                        // 科目マスタ
                        var kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition { Pattern = methodContext.Comp.DefaultKmkAttributePattern, OrderBy = BEKmkCondition.OrderByType.Id, OrderByDirection = next, UseMode = true, ByCache = true });
                        if (kmkResult.Status == BusinessStatus.Error)
                        {
                            methodContext.SetConstraintError(kmkResult.ErrorCode.Substring(8, 3), kmkResult.ErrorMessage);
                            result.InnerResult = kmkResult;
                            return result;
                        }
                        var kmkList = kmkResult.Target;
                        AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() 科目取得完了");

                        // 制御キー押下中にリターンした科目ＩＤ
                        HashSet<int> reserveIdSet = null;
                        // A null or empty reserve list means no reserve filter. Only a non-empty
                        // list limits the candidates.
                        if (reserveKmkHojoIdList != null && reserveKmkHojoIdList.Count > 0)
                        {
                            reserveIdSet = new HashSet<int>(reserveKmkHojoIdList);
                        }

                        // 見つかった科目か?
                        bool foundBaseKmk = false;
                        // 削除対象IDリスト
                        List<int> removeTargetList = new List<int>();
                        // The predicate depends on RemoveAll visiting items in list order.
                        // Example: order [3, 5, 8, 10] with base 5 removes 3 and 5 and keeps 8 and
                        // 10 unless the group or reserve filters drop them. If the base Kmk is
                        // never found, every Kmk is removed.
                        kmkList.RemoveAll(delegate(BEKmk beKmk)
                        {
                            bool isDelTarget = false;

                            if (!foundBaseKmk)
                            {
                                foundBaseKmk = beKmk.Id == methodContext.Kmk.Id;
                                isDelTarget = true;
                            }

                            if (groupType != KmkAttributeGroupType.No && !beKmk.IsGroupType(groupType))
                            {
                                isDelTarget = true;
                                if (foundBaseKmk)
                                {
                                    // removeTargetList collects the Kmk before the base and the
                                    // group mismatches, but not reserve mismatches. The base Kmk
                                    // itself is added only when it fails the group filter, so its
                                    // Hojo survive for the Hojo search.
                                    removeTargetList.Add(beKmk.Id);
                                }
                            }

                            if (!foundBaseKmk)
                            {
                                removeTargetList.Add(beKmk.Id);
                            }

                            if (type != GeneralLedgerFindIdType.KaikeiWithHojo &&
                                type != GeneralLedgerFindIdType.KaikeiWithAdditionalColumns &&
                                reserveIdSet != null && !reserveIdSet.Contains(beKmk.Id))
                            {
                                isDelTarget = true;
                            }

                            return isDelTarget;
                        });
                        AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() 科目の削除完了");

                        List<BEHojoSimple> hojoList = null;

                        if (!isKmk)
                        {
                            // 補助科目マスタ
                            var hojoResult = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition { OrderBy = BEHojoCondition.OrderByType.Id, OrderByDirection = next, ByCache = true });
                            if (hojoResult.Status == BusinessStatus.Error)
                            {
                                methodContext.SetConstraintError(hojoResult.ErrorCode.Substring(8, 3), hojoResult.ErrorMessage);
                                result.InnerResult = hojoResult;
                                return result;
                            }
                            hojoList = hojoResult.Target;

                            // 削除対象の科目に属する補助科目を削除
                            hojoList.RemoveAll(delegate(BEHojoSimple target)
                            {
                                if (removeTargetList.Contains(target.KmkId))
                                {
                                    return true;
                                }

                                if (type == GeneralLedgerFindIdType.KaikeiWithHojo || type == GeneralLedgerFindIdType.KaikeiWithAdditionalColumns)
                                {
                                    if (reserveIdSet != null && !reserveIdSet.Contains(target.Id))
                                    {
                                        return true;
                                    }
                                }

                                return false;
                            });
                        }
                        
                        // 補助科目が残っていない科目を削除
                        if (type == GeneralLedgerFindIdType.KaikeiWithHojo || type == GeneralLedgerFindIdType.KaikeiWithAdditionalColumns)
                        {
                            var hojoKmkIdSet = new HashSet<int>(hojoList.ConvertAll<int>(hojo => hojo.KmkId).Distinct());
                            kmkList.RemoveAll(kmk => !hojoKmkIdSet.Contains(kmk.Id));
                        }
                        AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() 補助部分完了");

                        // 期末残関連
                        bool isZan = false;
                        var zanList = new List<BEZanCalc>();
                        if (type == GeneralLedgerFindIdType.Kaikei || 
                            type == GeneralLedgerFindIdType.Cash || 
                            type == GeneralLedgerFindIdType.Bank || 
                            type == GeneralLedgerFindIdType.KaikeiWithHojo)
                        {
                            if (condition.OtherCondition.IsZan)
                            {
                                isZan = true;
                                var zanCondition = CreateZanCalcCondition(type, condition, true, methodContext.Comp, false);
                                zanCondition.KmkIdList.Clear();
                                zanCondition.HojoIdList.Clear();
                                var zanResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCondition, methodContext.Comp);
                                if (zanResult.Status == BusinessStatus.Error)
                                {
                                    methodContext.SetConstraintError(zanResult.ErrorCode.Substring(8, 3), zanResult.ErrorMessage);
                                    result.InnerResult = zanResult;
                                    return result;
                                }

                                zanResult.Target.RemoveAll((target) => { return target.ZenZanMoney == 0; });
                                zanList.AddRange(zanResult.Target);
                            }
                        }
                        AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() 期末残完了");

                        // ＩＤリスト取得条件作成
                        BEGeneralLedgerIdListCondition generalLedgerIdListCondition = CreateGeneralLedgerIdListCondition(type, condition);
                        generalLedgerIdListCondition.KmkId = 0;
                        generalLedgerIdListCondition.HojoId = 0;

                        // 伝票明細にデータがある科目ID、補助科目ID
                        var orderdKmkHojoList = new List<int>();
                        if (isKmk)
                        {
                            orderdKmkHojoList = DAFactory.Instance.CreateDAGeneralLedger().SelectKmkIdList(generalLedgerIdListCondition);
                            if (isZan)
                            {
                                // With IsZan set, an ID stays only if some non-zero full-period
                                // balance row carries it.
                                orderdKmkHojoList.RemoveAll((target) => { return !zanList.Exists((targetZan) => { return targetZan.KmkId == target; }); });
                            }
                            AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() 科目のＩＤ完了");
                        }
                        else
                        {
                            orderdKmkHojoList = DAFactory.Instance.CreateDAGeneralLedger().SelectHojoIdList(generalLedgerIdListCondition);
                            if (isZan)
                            {
                                orderdKmkHojoList.RemoveAll((target) => { return !zanList.Exists((targetZan) => { return targetZan.HojoId == target; }); });
                            }
                            AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() 補助のＩＤ完了");
                        }

                        // 前残がある科目・補助科目も対象に含める
                        if (condition.LabelSetting.IsEmpty && !(condition.OtherCondition.IsJournal))
                        {
                            var zanCondition = CreateZanCalcCondition(type, condition, false, methodContext.Comp, false);
                            zanCondition.KmkIdList.Clear();
                            zanCondition.HojoIdList.Clear();
                            var zanResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCondition, methodContext.Comp);
                            if (zanResult.Status == BusinessStatus.Error)
                            {
                                methodContext.SetConstraintError(zanResult.ErrorCode.Substring(8, 3), zanResult.ErrorMessage);
                                result.InnerResult = zanResult;
                                return result;
                            }

                            // 前残がゼロでない科目・補助科目を追加する
                            if (isKmk)
                            {
                                zanResult.Target.ForEach(beZanCalc =>
                                {
                                    if (beZanCalc.ZenZanMoney != 0 && !orderdKmkHojoList.Contains(beZanCalc.KmkId))
                                    {
                                        orderdKmkHojoList.Add(beZanCalc.KmkId);
                                    }
                                });
                            }
                            else
                            {
                                zanResult.Target.ForEach(beZanCalc =>
                                {
                                    if (beZanCalc.ZenZanMoney != 0 && !orderdKmkHojoList.Contains(beZanCalc.HojoId))
                                    {
                                        orderdKmkHojoList.Add(beZanCalc.HojoId);
                                    }
                                });
                            }
                        }
                        AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() 前残完了");

                        // 次科目を検索
                        int targetId = 0;
                        {
                            // PL Bu management adds two checks. A specified Bu admits only
                            // DL-group Kmk. With no Bu specified, DL-group Kmk are skipped when
                            // any Bu is locked.
                            bool checkGroupType = methodContext.Comp.BuManageMode == BuManageMode.PL;
                            if (isKmk)
                            {
                                BEKmk beTargetKmk = null;
                                // kmkList already starts after the base Kmk, so the first
                                // unlocked, allowed Kmk with data or balance is the neighbour.
                                beTargetKmk = kmkList.Find(delegate(BEKmk beKmk)
                                {
                                    if (beKmk.KmkLockType == MasterLockType.Locked)
                                    {
                                        return false;
                                    }

                                    // 条件指示の部と科目を確認
                                    if (checkGroupType)
                                    {
                                        if ((condition.BuCondition.BuId != 0 && !beKmk.IsGroupType(KmkAttributeGroupType.DL)) ||
                                            (isExistLockBu && condition.BuCondition.BuId == 0 && beKmk.IsGroupType(KmkAttributeGroupType.DL)))
                                        {
                                            return false;
                                        }
                                    }

                                    return orderdKmkHojoList.Contains(beKmk.Id);
                                });
                                if (beTargetKmk != null)
                                {
                                    targetId = beTargetKmk.Id;
                                }
                            }
                            else
                            {
                                BEHojoSimple beTargetHojo = null;
                                bool foundBase = false;
                                // Hojo up to and including the base Hojo are skipped. After that
                                // only Hojo of the base Kmk count, so this finds the neighbour
                                // within the same Kmk.
                                beTargetHojo = hojoList.Find(delegate(BEHojoSimple target)
                                {
                                    if (!foundBase)
                                    {
                                        foundBase = target.Id == methodContext.Hojo.Id;
                                        return false;
                                    }

                                    if (target.KmkId != methodContext.Kmk.Id)
                                    {
                                        return false;
                                    }

                                    return orderdKmkHojoList.Contains(target.Id);
                                });
                                if (beTargetHojo != null)
                                {
                                    targetId = beTargetHojo.Id;
                                }

                                // 補助が見つからなかったら科目を検索
                                if (targetId == 0)
                                {
                                    kmkList.Find(delegate(BEKmk beKmk)
                                    {
                                        if (beKmk.KmkLockType == MasterLockType.Locked)
                                        {
                                            return false;
                                        }

                                        // 条件指示の部と科目を確認
                                        if (checkGroupType)
                                        {
                                            if ((condition.BuCondition.BuId != 0 && !beKmk.IsGroupType(KmkAttributeGroupType.DL)) ||
                                                (isExistLockBu && condition.BuCondition.BuId == 0 && beKmk.IsGroupType(KmkAttributeGroupType.DL)))
                                            {
                                                return false;
                                            }
                                        }

                                        BEHojoSimple beHojo = hojoList.Find(delegate(BEHojoSimple target)
                                        {
                                            if (target.KmkId == beKmk.Id)
                                            {
                                                return orderdKmkHojoList.Contains(target.Id);
                                            }
                                            return false;
                                        });

                                        if (beHojo == null)
                                        {
                                            return false;
                                        }

                                        targetId = beHojo.Id;

                                        return true;
                                    });
                                }
                            }
                        }

                        // 0 means no neighbour was found in that direction.
                        result.BusinessValue = targetId;
                        AccLog.Lap("次科目　BCGeneralLedger FindNeighbor() おわり");
                        
                        return result;
                    }

                default:
                    // Any ledger type not listed above is rejected with an exception instead of an
                    // error result.
                    throw new TormetoArgumentException("type に不正な値が渡されました。");
            }
        }
        #endregion

        #region プライベートメソッド(共通部分処理)

        /// <summary>
        /// 期末残取得BE作成
        /// </summary>
        /// <param name="type">元帳種類</param>
        /// <param name="beCondition">条件指示</param>
        /// <param name="isZan">全体or集計</param>
        /// <param name="beComp">会社基本エンティティ</param>
        /// <param name="hasForeignCurrencyId">外貨ＩＤがある場合true</param>
        /// <returns>作成した期末残計算条件</returns>
        private static BEZanCalcCondition CreateZanCalcCondition(GeneralLedgerFindIdType type, BEAccCondition beCondition, bool isZan, BEComp beComp, bool hasForeignCurrencyId)
        {
            // 期末残取得条件作成
            var beZanCalcCondition = new BEZanCalcCondition();

            // 取得区分
            beZanCalcCondition.CalcTypes = CalcTypeForZanCalcFlags.DebitBalance;
            // isZan = true asks for debit and credit balances in occurrence order over the
            // company's full period and the CashBook to AskFormEnd journal classes. false asks
            // only for DebitBalance over the condition's own date and class range.
            if (isZan)
            {
                beZanCalcCondition.CalcTypes |= CalcTypeForZanCalcFlags.CreditBalance;
            }

            // 並び順
            beZanCalcCondition.IsOccurInOrder = isZan;

            // 計算範囲
            if (isZan)
            {
                beZanCalcCondition.CalcDateFrom = beComp.StartDate;
                beZanCalcCondition.CalcDateTo = beComp.EndDate;

                beZanCalcCondition.JournalClassFrom = JournalClass.CashBook;
                beZanCalcCondition.JournalClassTo = JournalClass.AskFormEnd;
            }
            else
            {
                beZanCalcCondition.CalcDateFrom = beCondition.CalcDateFrom;
                beZanCalcCondition.CalcDateTo = beCondition.CalcDateTo;

                beZanCalcCondition.JournalClassFrom = beCondition.JournalClassFrom;
                beZanCalcCondition.JournalClassTo = beCondition.JournalClassTo;
            }

            // 管理区分
            beZanCalcCondition.ManageClassTypes = beCondition.ManageClassType;

            // 指示科目
            if (beCondition.Kmk != 0)
            {
                // A Kmk of 0 adds nothing, leaving KmkIdList empty. FindNeighbor clears the list
                // anyway to get every Kmk.
                beZanCalcCondition.KmkIdList.Add(beCondition.Kmk);
            }

            // 部
            beZanCalcCondition.BuCondition.BuId = beCondition.BuCondition.BuId;
            beZanCalcCondition.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
            beZanCalcCondition.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;

            // 総勘定元帳が科目、科目出納帳で利用する場合はデフォルト値で問題なし

            // 総勘定元帳が補助科目で、補助科目を条件にした場合
            if (type == GeneralLedgerFindIdType.KaikeiWithHojo || type == GeneralLedgerFindIdType.KaikeiWithAdditionalColumns)
            {
                // 計上区分
                beZanCalcCondition.CalcWay = CalcWayForZanCalc.HojoInSeparateKmk;

                // 指示補助
                if (beCondition.Hojo != 0)
                {
                    // Hojo-based types calculate per Hojo within the Kmk. A Hojo of 0 adds no Hojo
                    // filter.
                    beZanCalcCondition.HojoIdList.Add(beCondition.Hojo);
                }
            }

            // 摘要文言を条件にする元帳種類の場合
            if (type == GeneralLedgerFindIdType.FD || type == GeneralLedgerFindIdType.KaikeiWithAdditionalColumns)
            {
                // 摘要条件
                beZanCalcCondition.RemType = beCondition.RemType;
                // Summary filters apply only to the FD and KaikeiWithAdditionalColumns types, the
                // same types whose ID query carries Rem1/Rem2.
                beZanCalcCondition.RemString1 = beCondition.RemString1;
                beZanCalcCondition.RemString2 = beCondition.RemString2;
            }

            // 総勘定元帳が科目明細（通貨別）または汎用帳票で、通貨ＩＤを指示した場合
            if (hasForeignCurrencyId)
            {
                // 計上区分
                beZanCalcCondition.CalcWay = CalcWayForZanCalc.KmkForeignCurrency;

                // 通貨ＩＤ
                if (beCondition.ForeignCurrency != 0)
                {
                    // This block runs after the Hojo block, so with a currency ID the CalcWay ends
                    // up as KmkForeignCurrency even for Hojo-based types.
                    beZanCalcCondition.ForeignCurrencyIdList.Add(beCondition.ForeignCurrency);
                }
            }
            
            // 消費税
            beZanCalcCondition.IsInTax = beCondition.OtherCondition.IsInTax;

            // IsInTax is the only setting copied for every ledger type besides the date, class,
            // management and Bu fields.
            return beZanCalcCondition;
        }

        /// <summary>
        /// 総勘定元帳のＩＤリスト取得条件作成
        /// </summary>
        /// <param name="type">元帳種類</param>
        /// <param name="beCondition">計算条件</param>
        /// <returns>作成取得条件</returns>
        private static BEGeneralLedgerIdListCondition CreateGeneralLedgerIdListCondition(GeneralLedgerFindIdType type, BEAccCondition beCondition)
        {
            // Converts the screen condition into the DA query condition. The type-dependent rules
            // here match those in CreateZanCalcCondition.
            var beCond = new BEGeneralLedgerIdListCondition();

            beCond.CalcDateFrom = beCondition.CalcDateFrom;
            beCond.CalcDateTo = beCondition.CalcDateTo;
            beCond.JournalClassFrom = beCondition.JournalClassFrom;
            beCond.JournalClassTo = beCondition.JournalClassTo;
            beCond.ManageClassType = beCondition.ManageClassType;
            beCond.KmkId = beCondition.Kmk;
            if (type == GeneralLedgerFindIdType.KaikeiWithHojo || type == GeneralLedgerFindIdType.KaikeiWithAdditionalColumns)
            {
                beCond.HojoId = beCondition.Hojo;
            }
            // A BuId of 0 leaves BuIdList empty. A group is expanded to its member IDs through
            // ExpandIdList, otherwise the single BuId is used.
            if (beCondition.BuCondition.BuId != 0)
            {
                if (beCondition.BuCondition.IsGroup)
                {
                    beCond.BuIdList.AddRange(beCondition.BuCondition.BuGroup.ExpandIdList);
                }
                else
                {
                    beCond.BuIdList.Add(beCondition.BuCondition.BuId);
                }
            }

            // Only the FD and KaikeiWithAdditionalColumns types filter by summary text in the
            // query.
            if (type == GeneralLedgerFindIdType.FD || type == GeneralLedgerFindIdType.KaikeiWithAdditionalColumns)
            {
                beCond.RemType = beCondition.RemType;
                beCond.Rem1 = beCondition.RemString1;
                beCond.Rem2 = beCondition.RemString2;
            }

            if (type == GeneralLedgerFindIdType.FDWithAdditionalColumns)
            {
                beCond.ForeignCurrencyId = beCondition.ForeignCurrency;
            }

            beCond.LabelSetting = beCondition.LabelSetting;
            beCond.IsDelLine = beCondition.OtherCondition.IsDelLine;
            beCond.IsInTax = beCondition.OtherCondition.IsInTax;
            // IsSeparatedSundry is taken from IsSeparatedShokuchi in OtherCondition.
            beCond.IsSeparatedSundry = beCondition.OtherCondition.IsSeparatedShokuchi;

            return beCond;
        }

        /// <summary>
        /// 出力候補リストを作成する。
        /// </summary>
        /// <param name="type">元帳種類</param>
        /// <param name="beCondition">計算条件</param>
        /// <param name="comp">会社基本エンティティ</param>
        /// <param name="buOutputCondition">部出力条件</param>
        /// <param name="kmkOutputCondition">科目出力条件</param>
        /// <param name="hojoOutputCondition">補助出力条件</param>
        /// <param name="fcOutputCondition">外貨出力条件</param>
        /// <returns>出力候補</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(GeneralLedgerFindIdType type, BEAccCondition beCondition, BEComp comp,
            BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition, HojoOutputCondition hojoOutputCondition, ForeignCurrencyOutputCondition fcOutputCondition)
        {
            #region リスト初期化（種類で違うもの）
            // An empty kmk, hojo or fc list below means no filter on that key. An AllSelected Bu
            // becomes one BuCondition with BuId 0, which is always the case for FD with additional
            // columns.
            var buList = new List<BuCondition>();
            // 部の全て
            if (buOutputCondition.SelectType == SelectType.AllSelected || type == GeneralLedgerFindIdType.FDWithAdditionalColumns)
            {
                buList.Add(new BuCondition { IsGroup = false, BuId = 0 });
            }
            else
            {
                buList.AddRange(buOutputCondition.BuIdList);
            }

            var kmkIdList = new List<int>();
            // Kmk selection is ignored for the Hojo-based types, so their candidates are filtered
            // and sorted by Hojo only.
            if (kmkOutputCondition.SelectType != SelectType.AllSelected && type != GeneralLedgerFindIdType.KaikeiWithHojo && type != GeneralLedgerFindIdType.KaikeiWithAdditionalColumns)
            {
                kmkIdList.AddRange(kmkOutputCondition.KmkIdList);
            }

            var hojoIdList = new List<int>();
            if (hojoOutputCondition.SelectType != SelectType.AllSelected)
            {
                if (type == GeneralLedgerFindIdType.KaikeiWithHojo || type == GeneralLedgerFindIdType.KaikeiWithAdditionalColumns)
                {
                    hojoIdList.AddRange(hojoOutputCondition.HojoIdList);
                }
            }

            var fcIdList = new List<int>();
            // Currency selection counts only for FD with additional columns. A non-empty list also
            // switches the balance calculations to per-currency.
            if (fcOutputCondition.SelectType != SelectType.AllSelected && type == GeneralLedgerFindIdType.FDWithAdditionalColumns)
            {
                fcIdList.AddRange(fcOutputCondition.ForeignCurrencyIdList);
            }
            #endregion

            #region 条件設定
            // These edits change the caller's beCondition object. The zeroed IDs make the balance
            // and DA queries cover every Kmk, Hojo and currency, and the selection lists filter
            // afterwards.
            beCondition.Kmk = 0;
            beCondition.Hojo = 0;
            beCondition.ForeignCurrency = 0;
            #endregion

            // 出力候補リスト
            var outputCandidateList = new List<BEOutputCandidate>();

            // 部リスト
            var beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

            // ループ・・・部
            buList.ForEach(delegate(BuCondition buCondition)
            {
                #region 条件設定
                // 条件初期化

                beCondition.BuCondition = buCondition;

                // 部条件が部グループで部グループが存在しない場合はこの部は該当なし
                if (buCondition.IsGroup)
                {
                    // A group Bu whose group is not loaded, or whose group has no members, yields
                    // no candidates. Otherwise its loaded group is attached so the query
                    // conditions can expand it.
                    if (!beBuGroups.ContainsKey(buCondition.BuId))
                    {
                        return;
                    }
                    var beBuGroup = beBuGroups[buCondition.BuId];
                    if (beBuGroup.ExpandIdList.Count == 0)
                    {
                        return;
                    }
                    buCondition.BuGroup = beBuGroup;
                }
                #endregion

                var buCandidateList = new List<BEOutputCandidate>();
                bool hasForeignCurrencyId = fcIdList.Count > 0;

                if (type == GeneralLedgerFindIdType.Kaikei || type == GeneralLedgerFindIdType.Cash || type == GeneralLedgerFindIdType.Bank ||
                     type == GeneralLedgerFindIdType.KaikeiWithHojo || type == GeneralLedgerFindIdType.FDWithAdditionalColumns)
                {
                    #region 期末残のみの出力の場合は期末残取得で判定
                    // With IsZan, only combinations with a non-zero full-period balance that pass
                    // the selection lists are kept. A calculation error or an empty result skips
                    // this Bu silently.
                    if (beCondition.OtherCondition.IsZan)
                    {
                        // 指示条件
                        var zanCalcCondition = CreateZanCalcCondition(type, beCondition, true, comp, hasForeignCurrencyId);

                        // 期末残結果
                        var zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, comp);

                        // 結果がない場合はこの部は除外
                        if (zanCalcResult.Status == BusinessStatus.Error || zanCalcResult.Target.Count == 0)
                        {
                            return;
                        }
                        
                        // それぞれの組で判定
                        zanCalcResult.Target.ForEach(delegate(BEZanCalc beZanCalc)
                        {
                            // 期末残がゼロだったら対象外
                            if (beZanCalc.ZenZanMoney == 0)
                            {
                                return;
                            }

                            // 科目指定されていて含まれていなければ除外
                            if (kmkIdList.Count > 0)
                            {
                                if (!kmkIdList.Contains(beZanCalc.KmkId))
                                {
                                    return;
                                }
                            }

                            // 補助科目指示されていて含まれていなければ除外
                            if (hojoIdList.Count > 0)
                            {
                                if (!hojoIdList.Contains(beZanCalc.HojoId))
                                {
                                    return;
                                }
                            }

                            // 外貨通貨指示されていて含まれていなければ除外
                            if (fcIdList.Count > 0)
                            {
                                if (!fcIdList.Contains(beZanCalc.ForeignCurrencyId))
                                {
                                    return;
                                }
                            }

                            // 候補リストに追加
                            buCandidateList.Add(new BEOutputCandidate { Bu = buCondition, Kmk = beZanCalc.KmkId, Hojo = beZanCalc.HojoId, ForeignCurrency = beZanCalc.ForeignCurrencyId });
                        });
                        
                        // 期末残をチェックして候補がない場合はこの部は除外
                        if (buCandidateList.Count == 0)
                        {
                            return;
                        }

                        // 伝票ありの指示もラベル指定もない場合は伝票チェックをしないのでここで終了する。
                        if (!(beCondition.OtherCondition.IsJournal || !beCondition.LabelSetting.IsEmpty))
                        {
                            outputCandidateList.AddRange(buCandidateList);
                            return;
                        }
                    }
                    #endregion
                }

                #region 伝票チェックで判定
                // 指示条件作成
                var detailedGeneraLedgerType = type;
                // With every currency selected, the DA is asked for candidates as for the Kaikei
                // type, so rows are not split by currency.
                if (type == GeneralLedgerFindIdType.FDWithAdditionalColumns && fcOutputCondition.SelectType == SelectType.AllSelected)
                {
                    // 通貨出力条件が全て対象の場合、通貨別でない取得と同じになる
                    detailedGeneraLedgerType = GeneralLedgerFindIdType.Kaikei;
                }
                var candidateForJournalDataList = DAFactory.Instance.CreateDAGeneralLedger().SelectOutputCandidate(detailedGeneraLedgerType, CreateGeneralLedgerIdListCondition(type, beCondition), buCondition);

                // 期末残で結果を絞り込んでいなければこの時点で検索結果をそのまま適用する
                if ((type == GeneralLedgerFindIdType.Kaikei || type == GeneralLedgerFindIdType.Cash || type == GeneralLedgerFindIdType.Bank ||
                     type == GeneralLedgerFindIdType.KaikeiWithHojo || type == GeneralLedgerFindIdType.FDWithAdditionalColumns)
                    && beCondition.OtherCondition.IsZan)
                {
                    // On the IsZan path, balance candidates are kept only when journal data exists
                    // for the same Kmk, Hojo and currency.
                    buCandidateList.RemoveAll((beCandidate) => !candidateForJournalDataList.Exists((target) => target.Kmk == beCandidate.Kmk && target.Hojo == beCandidate.Hojo && target.ForeignCurrency == beCandidate.ForeignCurrency));
                }
                else
                {
                    // Without IsZan, every DA candidate that passes the selection lists is taken
                    // as is.
                    candidateForJournalDataList.ForEach(delegate(BEOutputCandidate beCandidate)
                    {
                        // 科目指定されていて含まれていなければ除外
                        if (kmkIdList.Count > 0)
                        {
                            if (!kmkIdList.Exists(kmkId => kmkId == beCandidate.Kmk))
                            {
                                return;
                            }
                        }

                        // 補助科目指示されていて含まれていなければ除外
                        if (hojoIdList.Count > 0)
                        {
                            if (!hojoIdList.Exists(hojoId => hojoId == beCandidate.Hojo))
                            {
                                return;
                            }
                        }

                        // 外貨通貨指示されていて含まれていなければ除外
                        if (fcIdList.Count > 0)
                        {
                            if (!fcIdList.Exists(fcId => fcId == beCandidate.ForeignCurrency))
                            {
                                return;
                            }
                        }

                        // 候補リストに追加
                        buCandidateList.Add(beCandidate);
                    });
                }

                // 伝票ありかラベルを指示している場合、伝票チェックのみで出力対象を絞り込む
                if (beCondition.OtherCondition.IsJournal || !beCondition.LabelSetting.IsEmpty)
                {
                    outputCandidateList.AddRange(buCandidateList);
                    return;
                }

                // それ以外の場合は前残がある組も出力対象に加える
                var zanCondition = CreateZanCalcCondition(type, beCondition, false, comp, hasForeignCurrencyId);
                var zanResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCondition, comp);
                if (zanResult.Status == BusinessStatus.Error || zanResult.Target.Count == 0)
                {
                    outputCandidateList.AddRange(buCandidateList);
                    return;
                }

                zanResult.Target.ForEach(delegate(BEZanCalc beZanCalc)
                {
                    // 前残がゼロだったら対象外
                    if (beZanCalc.ZenZanMoney == 0)
                    {
                        return;
                    }

                    // 科目指定されていて含まれていなければ除外
                    if (kmkIdList.Count > 0)
                    {
                        if (!kmkIdList.Contains(beZanCalc.KmkId))
                        {
                            return;
                        }
                    }

                    // 補助科目指示されていて含まれていなければ除外
                    if (hojoIdList.Count > 0)
                    {
                        if (!hojoIdList.Contains(beZanCalc.HojoId))
                        {
                            return;
                        }
                    }

                    // 外貨通貨指示されていて含まれていなければ除外
                    if (fcIdList.Count > 0)
                    {
                        if (!fcIdList.Contains(beZanCalc.ForeignCurrencyId))
                        {
                            return;
                        }
                    }

                    // 既に候補に含まれている場合は追加しない
                    if (buCandidateList.Exists(target => target.Kmk == beZanCalc.KmkId && target.Hojo == beZanCalc.HojoId && target.ForeignCurrency == beZanCalc.ForeignCurrencyId))
                    {
                        return;
                    }

                    // 候補リストに追加
                    buCandidateList.Add(new BEOutputCandidate { Bu = buCondition, Kmk = beZanCalc.KmkId, Hojo = beZanCalc.HojoId, ForeignCurrency = beZanCalc.ForeignCurrencyId });
                });

                outputCandidateList.AddRange(buCandidateList);
                #endregion
            });

            // Sorting happens once after all Bu are processed, by position in the selection lists.
            OutputCandidateListSorting(buList, kmkIdList, hojoIdList, fcIdList, outputCandidateList);

            return outputCandidateList;
        }

        /// <summary>
        /// 出力候補リストをソートする。
        /// </summary>
        /// <param name="buList">部リスト</param>
        /// <param name="kmkIdList">科目ＩＤリスト</param>
        /// <param name="hojoIdList">補助科目ＩＤリスト</param>
        /// <param name="fcIdList">通貨ＩＤリスト</param>
        /// <param name="outputCandidateList">ソートする出力候補リスト</param>
        private static void OutputCandidateListSorting(List<BuCondition> buList, List<int> kmkIdList, List<int> hojoIdList, List<int> fcIdList, List<BEOutputCandidate> outputCandidateList)
        {
            // Each list becomes a value-to-position map. Dictionary.Add throws if a list holds the
            // same value twice. The shared counter index is reset before each list.
            var buDic = new Dictionary<BuCondition, int>();
            int index = 0;
            buList.ForEach((target) => { buDic.Add(target, index++); });

            var kmkDic = new Dictionary<int, int>();
            index = 0;
            kmkIdList.ForEach((target) => { kmkDic.Add(target, index++); });

            var hojoDic = new Dictionary<int, int>();
            index = 0;
            hojoIdList.ForEach((target) => { hojoDic.Add(target, index++); });

            var fcDic = new Dictionary<int, int>();
            index = 0;
            fcIdList.ForEach((target) => { fcDic.Add(target, index++); });

            // Order is currency position first, then Bu, Kmk and Hojo positions. Example: fcIdList
            // [7, 2] gives 7 → 0 and 2 → 1, so currency 2 sorts after 7. Empty lists are skipped
            // because every candidate then shares the same value.
            outputCandidateList.Sort(new Comparison<BEOutputCandidate>(
                delegate(BEOutputCandidate beCandidate1, BEOutputCandidate beCandidate2)
                {
                    int result = 0;
                    
                    if (fcIdList.Count > 0)
                    {
                        result = fcDic[beCandidate1.ForeignCurrency] - fcDic[beCandidate2.ForeignCurrency];
                        if (result != 0)
                        {
                            return result;
                        }
                    }

                    result = buDic[beCandidate1.Bu] - buDic[beCandidate2.Bu];
                    if (result != 0)
                    {
                        return result;
                    }

                    if (kmkIdList.Count > 0)
                    {
                        result = kmkDic[beCandidate1.Kmk] - kmkDic[beCandidate2.Kmk];
                        if (result != 0)
                        {
                            return result;
                        }
                    }

                    if (hojoIdList.Count > 0)
                    {
                        result = hojoDic[beCandidate1.Hojo] - hojoDic[beCandidate2.Hojo];
                    }

                    return result;
                }));
        }

        /// <summary>
        /// Constraint used only by FindIdList. It stops a Cash or Bank ledger from being run for a
        /// condition Kmk outside that ledger's attribute group.
        /// </summary>
        private sealed class ConstraintLedgerTypeAndKmk : IBusinessConstraint
        {
            private GeneralLedgerFindIdType Type { get; set; }

            public ConstraintLedgerTypeAndKmk(GeneralLedgerFindIdType type)
            {
                this.Type = type;
            }

            public void Check(BCMethodContext methodContext)
            {
                var groupType = KmkAttributeGroupType.No;
                var expectedKmkName = string.Empty;
                var ledgerName = string.Empty;

                // The Kaikei, Hojo and FD types return at once and are never restricted here.
                switch (this.Type)
                {
                    case GeneralLedgerFindIdType.Cash:
                        groupType = KmkAttributeGroupType.GenkinTeiki;
                        expectedKmkName = "現金";
                        ledgerName = "現金出納帳";
                        break;

                    case GeneralLedgerFindIdType.Bank:
                        groupType = KmkAttributeGroupType.DSDST;
                        expectedKmkName = "預金";
                        ledgerName = "預金出納帳";
                        break;

                    case GeneralLedgerFindIdType.Kaikei:
                    case GeneralLedgerFindIdType.KaikeiWithHojo:
                    case GeneralLedgerFindIdType.FD:
                    case GeneralLedgerFindIdType.KaikeiWithAdditionalColumns:
                    case GeneralLedgerFindIdType.FDWithAdditionalColumns:
                        return;
                }

                // The check runs only when the context is a BCReportMethodContext. With any other
                // context, or when the Kmk cannot be retrieved, no error is raised by this
                // constraint.
                var methodContextForReport = methodContext as BCReportMethodContext;
                if (methodContextForReport == null)
                {
                    return;
                }

                if (!methodContextForReport.RetrieveKmk())
                {
                    return;
                }

                if (!methodContextForReport.Kmk.IsGroupType(groupType))
                {
                    // The error is recorded on the context with code "523". The message names the
                    // ledger and the required Kmk kind.
                    methodContext.SetConstraintError("523", string.Format("元帳種類が [{0}] のため、条件指示で{1}科目以外を指定できません。",ledgerName, expectedKmkName));
                }
            }
        }
    }
    #endregion
}
