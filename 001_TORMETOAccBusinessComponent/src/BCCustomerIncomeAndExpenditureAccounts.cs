/*
 * Produces a per-account balance report for the common Hojo entries under a Bu filter, and
 * separately lists which Bu and Hojo-union pairs hold balance data so they can be offered as
 * output candidates. Both public methods follow the same order. They sync the local master caches,
 * then let a method context check its constraints against the condition. On the first error result
 * they stop and copy its code and message into their own result. CalculateOutput turns one balance
 * calculation into a row per account with nonzero amounts and adds a total row.
 * FindOutputCandidate asks, per Bu condition, which Hojo IDs have balances, maps them back to
 * union IDs, and sorts the pairs by Bu, Bu group and Hojo codes. CreateZanCalcCondition serves
 * both paths, and its flag picks the calculation or the existence-check settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;
using TORMETO.ATCommon;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.CommonUtil;
using TORMETO.Acc.DataAccess;
namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 会計／ビジネスロジックコンポーネント／取引先別総合収支明細クラス
    /// </summary>
    [ExceptionContext("取引先別総合収支明細", "BCCIE", ServerLayerType.BusinessComponent)]
    [LoggingContext()]
    [SessionContext(SessionMode.None)]
    public class BCCustomerIncomeAndExpenditureAccounts
        :ContextBoundObject, IBCCustomerIncomeAndExpenditureAccounts  
    {
        #region 定数

        /// <summary>
        /// Name and Code repeat the values given to the ExceptionContext attribute on this class.
        /// </summary>
        internal const string Name = "取引先別総合収支明細";
        internal const string Code = "BCCIE";

        /// <summary>
        /// Appended to each method code inside the MethodException attributes, so CalculateOutput
        /// gets the error code "BCCIE080" followed by this suffix.
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>算出処理メソッドコード</summary>
        internal const string MethodCode_CalculateOutput = "BCCIE080";

        /// <summary>絞込条件外部データ仮取得メソッドコード</summary>
        internal const string MethodCode_FindOutputCandidate = "BCCIE450";

        #endregion

        #region 算出処理

        /// <summary>
        /// 算出処理
        /// </summary>
        /// <param name="beCondition">条件指示</param>
        /// <returns>結果</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = "BCCIE080" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BECustomerIncomeAndExpenditureAccounts>> CalculateOutput(BEAccCondition beCondition)
        {
            var beResult = new BusinessEntityResult<List<BECustomerIncomeAndExpenditureAccounts>>();
            List<int> hojoIdList = null;

            // The Kmk, Hojo, Bu and BuGroup caches are synced before any lookup, because the later
            // Find calls pass ByCache = true and read from these caches.
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new HojoSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                // The child error code is copied from its ninth character on, and the child result
                // is kept as InnerResult. Every early return below repeats this pattern.
                beResult.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                beResult.InnerResult = syncCacher.Result;
                return beResult;
            }

            // The context wraps beResult and carries the condition and method code that the
            // constraints added below check against.
            var context = new BCCustomerIncomeAndExpenditureAccountsMethodContext(beResult);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_CalculateOutput;

            // 制約チェック
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The two flags passed here differ from the (false, false) pair used in
            // FindOutputCandidate, so the two entry points validate the same condition
            // differently.
            context.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_CustomerIncomeAndExpenditureAccounts(false, true)));
            context.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.CommonHojo,
                                                                           ConstraintExsistRefMasterCondition.ConditionType.Condition));
            context.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
                                                                           ConstraintExsistRefMasterCondition.ConditionType.Condition));
            context.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                                                                         ConstraintRefMasterLockRefMaster.EntityType.Condition));
            context.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL));
            context.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
            context.Constraints.Add(new ConstraintBuGroupEntryNotExists());

            // CheckConstraints returns a result object that replaces beResult, so on error the
            // constraint's own result goes back to the caller.
            beResult = context.CheckConstraints();
            if (beResult.Status == BusinessStatus.Error)
            {
                return beResult;
            }

            // The account list follows the company's default attribute pattern and is read from
            // the cache synced above.
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(
               new BEKmkCondition {Pattern = context.Comp.DefaultKmkAttributePattern,UseMode = true,ByCache = true});
            if (kmkResult.Status == BusinessStatus.Error)
            {
                beResult.SetErrorInfo(kmkResult.ErrorCode.Substring(8),kmkResult.ErrorMessage);
                beResult.InnerResult = kmkResult;
                return beResult;
            }

            // The common Hojo list is read from the context only after the constraints pass, and
            // only its IDs go into the balance condition.
            hojoIdList = context.CommonHojoList.ConvertAll(hojo => hojo.Id);
            // isCalc = true makes the condition carry the Hojo IDs and the caller's Bu filter.
            BEZanCalcCondition calcCondition = CreateZanCalcCondition(beCondition, context.Comp.BuManageMode, hojoIdList, true);
            BusinessEntityResult<List<BEZanCalc>> zanInfo = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(calcCondition, context.Comp);
            if (zanInfo.Status == BusinessStatus.Error)
            {
                beResult.SetErrorInfo(zanInfo.ErrorCode.Substring(8), zanInfo.ErrorMessage);
                beResult.InnerResult = zanInfo;
                return beResult;
            }
            // CreateNormalRow and SetMoney read each balance's Kmk, so this join with the account
            // list has to run before CalcOutput.
            zanInfo.Target.Join(kmkResult.Target);

            // beResult is replaced by the result from CalcOutput, which has no error set; the
            // constraint result built earlier is not carried forward.
            beResult = CalcOutput(beCondition, zanInfo.Target, context.Comp.BuManageMode);
            
            return beResult;
        }

        #endregion

        #region 絞込条件用の外部データの仮取得

        /// <summary>
        /// 絞込条件用の外部データの仮取得
        /// </summary>
        /// <param name="beCondition">条件指示</param>
        /// <param name="buOutputCondition">部門出力条件</param>
        /// <param name="hojoOutputCondition">補助出力条件</param>
        /// <returns>出力候補一覧</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = "BCCIE450" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(
            BEAccCondition beCondition, BuOutputCondition buOutputCondition, HojoOutputCondition hojoOutputCondition)
        {
            var beResult = new BusinessEntityResult<List<BEOutputCandidate>>();
            var findList = new List<BEOutputCandidate>();

            // Unlike CalculateOutput, the Kmk cache is not synced here, because this path reads
            // only Hojo, Bu and BuGroup.
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new HojoSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                beResult.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                beResult.InnerResult = syncCacher.Result;
                return beResult;
            }

            var context = new BCCustomerIncomeAndExpenditureAccountsMethodContext(beResult);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_FindOutputCandidate;

            // Both output conditions must be non-null and pass their own spec checks before any
            // data is read.
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            context.Constraints.Add(new ExceptionConstraintEntityNotNull(
                ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            context.Constraints.Add(new ExceptionConstraintEntityNotNull(
                ExceptionConstraintEntityNotNull.CheckEntityType.Condition, hojoOutputCondition));
            context.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_CustomerIncomeAndExpenditureAccounts(false, false)));
            context.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            context.Constraints.Add(new ExceptionConstraintEntitySpec(hojoOutputCondition, "条件指示"));

            beResult = context.CheckConstraints();
            if (beResult.Status == BusinessStatus.Error)
            {
                return beResult;
            }

            // The company record is loaded explicitly here, because CreateOutputCandidateList
            // needs its BuManageMode.
            if (!context.RetrieveComp())
            {
                beResult.SetErrorInfo(context.BusinessResult.ErrorCode.Substring(8), context.BusinessResult.ErrorMessage);
                beResult.InnerResult = context.BusinessResult;
                return beResult;
            }

            // 補助
            BusinessEntityResult<List<BEHojoSimple>> hojoResult
                = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition { ByCache = true });
            if (hojoResult.Status == BusinessStatus.Error)
            {
                beResult.SetErrorInfo(hojoResult.ErrorCode.Substring(8), hojoResult.ErrorMessage);
                beResult.InnerResult = hojoResult;
                return beResult;
            }

            // 部門
            BusinessEntityResult<List<BEBu>> buResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition { ByCache = true });
            if (buResult.Status == BusinessStatus.Error)
            {
                beResult.SetErrorInfo(buResult.ErrorCode.Substring(8), buResult.ErrorMessage);
                beResult.InnerResult = buResult;
                return beResult;
            }

            // 部門グループ
            BusinessEntityResult<List<BEBuGroup>> buGroupResult =
                BCFactory.Instance.CreateBCBuGroup().Find(new BEBuGroupCondition { ByCache = true });
            if (buGroupResult.Status == BusinessStatus.Error)
            {
                beResult.SetErrorInfo(buGroupResult.ErrorCode.Substring(8), buGroupResult.ErrorMessage);
                beResult.InnerResult = buGroupResult;
                return beResult;
            }

            var bpContext = CallContextAccessor.GetBPContext();
            var dbCollation = 
                BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName).BusinessValue;
            // When several Hojo share a union ID, the first one in the cached order is kept. The
            // sort uses that entry's code, kana and name for the whole union.
            var hojoDictionary = new Dictionary<int, BEHojoSimple>();
            hojoResult.Target.ForEach(hojo =>
            {
                if (!hojoDictionary.ContainsKey(hojo.HojoUnionId))
                {
                    hojoDictionary.Add(hojo.HojoUnionId, hojo);
                }
            });
            // Unlike the dictionary, the lookup keeps every Hojo ID under its union ID. A
            // candidate is found if any of them has a balance.
            var hojoUnionLookup = hojoResult.Target.ToLookup(hojo => hojo.HojoUnionId, hojo => hojo.Id);
            // ToDictionary throws on a duplicate key, so Bu and BuGroup IDs are expected to be
            // unique in the cached lists.
            var buDictionary = buResult.Target.ToDictionary(bu => bu.Id, bu => bu.Code);
            var buGroupDictionary = buGroupResult.Target.ToDictionary(buGroup => buGroup.Id, buGroup => buGroup.Code);

            // The IDs in hojoOutputCondition.HojoIdList are treated as union IDs here, since they
            // are looked up in hojoUnionLookup.
            findList = this.CreateOutputCandidateList(
                buOutputCondition, beCondition, hojoOutputCondition.HojoIdList, hojoUnionLookup, context.Comp);
            // The sort reorders findList in place, using the database collation for every code
            // comparison.
            this.SortOutputCandidate(findList, hojoDictionary, buDictionary, buGroupDictionary, dbCollation);

            beResult.Target = findList;

            return beResult;
        }

        #endregion

        #region 算出処理サブメソッド

        /// <summary>
        /// 残高計算条件を作成する
        /// </summary>
        /// <param name="beCondition">条件指示</param>
        /// <param name="buManage">部門管理モード</param>
        /// <param name="hojoIdList">補助IDリスト</param>
        /// <param name="isCalc">算出処理か</param>
        /// <returns>残高計算条件</returns>
        private BEZanCalcCondition CreateZanCalcCondition(
            BEAccCondition beCondition, BuManageMode buManage, List<int> hojoIdList, bool isCalc)
        {
            // When the Bu is managed by PL and a specific Bu is given (BuId ≠ 0), only
            // Bu-attribute accounts are calculated. Otherwise all attributes are calculated.
            // IsOccurInOrder is true only for the candidate search.
            var zanCondition = new BEZanCalcCondition
            {
                DataType = DataTypeForZanCalc.AccountAndTransfer,
                CalcWay = CalcWayForZanCalc.EveryBefore,
                CalcTypes = CalcTypeForZanCalcFlags.Itself | CalcTypeForZanCalcFlags.FurikaeMotochi,
                KmkAttributeType =
                 (buManage == BuManageMode.PL &&
                  beCondition.BuCondition.BuId != 0) ? KmkAttributeType.Bu : KmkAttributeType.All,
                IsOccurInOrder = !isCalc,
                IsCommonHojo = true,
                IsInTax = beCondition.OtherCondition.IsInTax,
                CalcDateFrom = beCondition.CalcDateFrom,
                CalcDateTo = beCondition.CalcDateTo,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                ManageClassTypes = beCondition.ManageClassType
            };
            // The Hojo list starts empty. Without isCalc it stays empty and the Bu condition keeps
            // its default, so the candidate search fills in Bu per loop.
            zanCondition.HojoIdList.Clear();
            if (isCalc)
            {
                zanCondition.HojoIdList.AddRange(hojoIdList);
                zanCondition.BuCondition.BuId = beCondition.BuCondition.BuId;
                zanCondition.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
                zanCondition.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;
            }

            return zanCondition;
        }

        /// <summary>
        /// 算出出力
        /// </summary>
        /// <param name="beCondition">条件指示</param>
        /// <param name="hojoZanList">残高リスト</param>
        /// <param name="buManageMode">部門管理モード</param>
        /// <returns>結果</returns>
        private BusinessEntityResult<List<BECustomerIncomeAndExpenditureAccounts>> CalcOutput(
            BEAccCondition beCondition, List<BEZanCalc> hojoZanList, BuManageMode buManageMode)
        {
            // A fresh result is returned, so its status comes only from the new row list.
            var beResult = new BusinessEntityResult<List<BECustomerIncomeAndExpenditureAccounts>>();
            var resultList = new List<BECustomerIncomeAndExpenditureAccounts>();

            List<BECustomerIncomeAndExpenditureAccounts> normalRowList =
                CreateNormalRow(beCondition, hojoZanList, buManageMode);
            resultList.AddRange(normalRowList);

            // The total row is added only when at least one detail row exists. An empty
            // calculation therefore returns an empty list, not a lone total.
            if (normalRowList.Count > 0)
            {
                BECustomerIncomeAndExpenditureAccounts totalRow = CreateTotalRow(normalRowList);
                resultList.Add(totalRow);
            }

            beResult.Target = resultList;

            return beResult;
        }

        /// <summary>
        /// 明細行を作成する
        /// </summary>
        /// <param name="beCondition">条件指示</param>
        /// <param name="zanList">残高リスト</param>
        /// <param name="buManage">部門管理モード</param>
        /// <returns>明細行リスト</returns>
        private List<BECustomerIncomeAndExpenditureAccounts> CreateNormalRow(
            BEAccCondition beCondition, List<BEZanCalc> zanList, BuManageMode buManage)
        {
            List<BECustomerIncomeAndExpenditureAccounts> rowList = new List<BECustomerIncomeAndExpenditureAccounts>();

            // An empty balance list returns an empty row list and skips the per-balance filters.
            if (zanList.Count < 1)
            {
                return rowList;
            }

            // This filter matches the KmkAttributeType chosen in CreateZanCalcCondition. With PL
            // and a specific Bu, accounts outside the Bu group type are skipped.
            zanList.ForEach(zan =>
                {
                    // 部門集計時で部門指定がある場合は部門に関連する勘定科目のみ
                    if (buManage == BuManageMode.PL &&
                        beCondition.BuCondition.BuId != 0 && !zan.Kmk.IsGroupType(KmkAttributeGroupType.BuGroupType))
                    {
                        return;
                    }

                    // Accounts with no opening balance and no debit or credit movement give no
                    // row. For example, 0 / 0 / 0 is dropped, while 0 / 50 / 50 is kept even
                    // though it closes at 0.
                    if (zan.ZenZanMoney == 0 && zan.DrMoney == 0 && zan.CrMoney == 0)
                    {
                        return;
                    }

                    var beZan = new BECustomerIncomeAndExpenditureAccounts();
                    beZan.Type = DataType.Normal;
                    // Lock comes from the account's master lock state and must be set before
                    // SetMoney, which reads it.
                    beZan.Lock = (zan.Kmk.KmkLockType == MasterLockType.Locked);
                    beZan.KmkId = zan.KmkId;
                    SetMoney(beZan, zan);
                    rowList.Add(beZan);
                });

            return rowList;
        }


        /// <summary>
        /// 集計行を作成する
        /// </summary>
        /// <param name="normalRowList">明細行リスト</param>
        /// <returns>集計行</returns>
        private BECustomerIncomeAndExpenditureAccounts CreateTotalRow(List<BECustomerIncomeAndExpenditureAccounts> normalRowList)
        {
            // The total row has KmkId 0 and Type Total, which set it apart from the detail rows.
            var beZan = new BECustomerIncomeAndExpenditureAccounts();
            beZan.Type = DataType.Total;
            beZan.KmkId = 0;
            foreach (var normalRow in normalRowList)
            {
                // Lock is overwritten by each row in turn, so while no row is locked the total
                // stays unlocked.
                beZan.Lock = normalRow.Lock;
                AddTotal(normalRow, beZan);
                // The loop stops at the first locked row, whose AddTotal has already zeroed every
                // amount. With rows of 100 (unlocked) and a locked one, the total ends locked with
                // all four amounts at 0.
                if (beZan.Lock)
                {
                    break;
                }
            }

            return beZan;
        }

        /// <summary>
        ///  金額をセットする
        /// </summary>
        /// <param name="row">行</param>
        /// <param name="zan">残高</param>
        private void SetMoney(BECustomerIncomeAndExpenditureAccounts row, BEZanCalc zan)
        {
            // A locked row keeps its KmkId but shows zero for all four amounts.
            if (!row.Lock)
            {
                row.ZenZan = zan.ZenZanMoney;
                row.DrMoney = zan.DrMoney;
                row.CrMoney = zan.CrMoney;

                // The closing balance depends on which side the account's balance grows on. For
                // example, opening 1000, debit 300 and credit 100 give 1200 for Dr and 800 for
                // Cr. Any other DrCrMode leaves Zan at its default.
                if (zan.Kmk.DrCrMode == DrCrMode.Dr)
                {
                    row.Zan = zan.ZenZanMoney + zan.DrMoney - zan.CrMoney;
                }
                else if (zan.Kmk.DrCrMode == DrCrMode.Cr)
                {
                    row.Zan = zan.ZenZanMoney - zan.DrMoney + zan.CrMoney;
                }
            }
            else
            {
                row.ZenZan = 0;
                row.DrMoney = 0;
                row.CrMoney = 0;
                row.Zan = 0;
            }
        }

        /// <summary>
        /// 集計行に金額を加算する
        /// </summary>
        /// <param name="row">明細行</param>
        /// <param name="total">集計行</param>
        private void AddTotal(BECustomerIncomeAndExpenditureAccounts row, BECustomerIncomeAndExpenditureAccounts total)
        {
            // A locked row clears the running totals instead of adding to them. CreateTotalRow
            // then stops, so any rows after it are not summed.
            if (row.Lock)
            {
                total.ZenZan = 0;
                total.DrMoney = 0;
                total.CrMoney = 0;
                total.Zan = 0;
            }
            else
            {
                // Each unlocked row adds all four amounts. For example, rows with Zan 1200 and 800
                // give a total Zan of 2000.
                total.ZenZan += row.ZenZan;
                total.DrMoney += row.DrMoney;
                total.CrMoney += row.CrMoney;
                total.Zan += row.Zan;
            }
        }

        #endregion

        #region 絞込条件サブメソッド
        
       
        /// <summary>
        /// 絞込条件と残高データが存在する 取引先統合IDが存在する 部門ごとの出力候補一覧を作成する
        /// </summary>
        /// <param name="buOutputCondition">部門出力条件</param>
        /// <param name="beCondition">条件指示</param>
        /// <param name="hojoUnionIdList">取引先統合IDリスト</param>
        /// <param name="hojoUnionLookup">取引先統合IDごとの補助ID</param>
        /// <param name="beComp">会社情報</param>
        /// <returns>出力候補一覧</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(
            BuOutputCondition buOutputCondition, BEAccCondition beCondition, List<int> hojoUnionIdList,
            ILookup<int, int> hojoUnionLookup, BEComp beComp)
        {
            var outputCandidateList = new List<BEOutputCandidate>();
            // Created once with isCalc = false. Only its BuCondition is swapped in each pass of
            // the loop below.
            var zanCondition = CreateZanCalcCondition(beCondition, beComp.BuManageMode, null, false);

            // Selecting all Bu replaces the caller's BuIdList with a single BuId = 0 condition, so
            // one existence check covers all Bu.
            if (buOutputCondition.SelectType == SelectType.All)
            {
                // 全部門なら部門ID=0の条件として処理する
                buOutputCondition.BuIdList.Clear();
                buOutputCondition.BuIdList.Add(
                    new BuCondition()
                    {
                        BuId = 0,
                        BuGroup = null,
                        IsGroup = false
                    });
            }

            // Bu groups are loaded once for the whole condition and looked up by BuId for each
            // group entry below.
            var beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);
            buOutputCondition.BuIdList.ForEach(buCondition =>
            {
                zanCondition.BuCondition = buCondition;
                if (buCondition.IsGroup)
                {
                    // A group condition is skipped without a candidate when its group did not load
                    // or expands to no IDs.
                    if (!beBuGroups.ContainsKey(buCondition.BuId))
                    {
                        return;
                    }
                    var beBuGroup = beBuGroups[buCondition.BuId];
                    if (beBuGroup.ExpandIdList.Count == 0)
                    {
                        return;
                    }
                    zanCondition.BuCondition.BuGroup = beBuGroup;
                }
                // The existence check returns the Hojo IDs that have balance data under the
                // current Bu condition.
                var existResult = BCFactory.Instance.CreateBCZanCalcInternal().ExistsHojoZan_Internal(zanCondition, beComp);
                // An error from the existence check is not passed up. That Bu condition just
                // yields no candidates.
                if (existResult.Status == BusinessStatus.Error || existResult.Target.Count <= 0)
                {
                    return;
                }

                // Union IDs unknown to the Hojo master are skipped.
                hojoUnionIdList.ForEach(targetHojoUnionId =>
                {
                    if (!hojoUnionLookup.Contains(targetHojoUnionId))
                    {
                        return;
                    }

                    // Example: union 5 holds Hojo 11 and 12, and the check returns 12. One
                    // candidate (this Bu, 5) is added.
                    foreach (int targetHojoId in hojoUnionLookup[targetHojoUnionId])
                    {
                        if (existResult.Target.Contains(targetHojoId))
                        {
                            outputCandidateList.Add(new BEOutputCandidate()
                            {
                                Bu = buCondition,
                                Hojo = targetHojoUnionId
                            });
                            // The break keeps at most one candidate per union ID for each Bu
                            // condition.
                            break;
                        }
                    }
                });
            });

            return outputCandidateList;
        }

        /// <summary>
        /// 出力候補を並び替える
        /// </summary>
        private void SortOutputCandidate(
            List<BEOutputCandidate> outputCandidateList, Dictionary<int, BEHojoSimple> hojoDictionary, 
            Dictionary<int, string> buDictionary, Dictionary<int, string> buGroupDictionary, DatabaseCollationType collationType)
        {
            var comparisonList= new List<Comparison<BEOutputCandidate>>();

            // The first key orders single Bu by code and puts groups after them. Entries with BuId
            // 0 compare equal and are left to the later keys.
            comparisonList.Add((item1, item2) =>
            {
                if (item1.Bu.BuId == 0 || item2.Bu.BuId == 0)
                {
                    return 0;
                }
                if (item1.Bu.IsGroup && item2.Bu.IsGroup)
                {
                    return 0;
                }
                if (item1.Bu.IsGroup)
                {
                    return 1;
                }
                if (item2.Bu.IsGroup)
                {
                    return -1;
                }
                // Missing or empty codes sort after present ones on both Bu keys.
                string code1 = string.Empty;
                string code2 = string.Empty;
                buDictionary.TryGetValue(item1.Bu.BuId, out code1);
                buDictionary.TryGetValue(item2.Bu.BuId, out code2);

                if (string.IsNullOrEmpty(code1) && string.IsNullOrEmpty(code2))
                {
                    return 0;
                }
                if (string.IsNullOrEmpty(code1))
                {
                    return 1;
                }
                if (string.IsNullOrEmpty(code2))
                {
                    return -1;
                }
                return StringTool.Compare(code1, code2, collationType);
            });

            // The second key compares only when both entries are groups, ordering them by group
            // code.
            comparisonList.Add((item1, item2) =>
            {
                if (item1.Bu.BuId == 0 || item2.Bu.BuId == 0)
                {
                    return 0;
                }
                if (!item1.Bu.IsGroup || !item2.Bu.IsGroup)
                {
                    return 0;
                }
                string code1 = string.Empty;
                string code2 = string.Empty;
                buGroupDictionary.TryGetValue(item1.Bu.BuId, out code1);
                buGroupDictionary.TryGetValue(item2.Bu.BuId, out code2);

                if (string.IsNullOrEmpty(code1) && string.IsNullOrEmpty(code2))
                {
                    return 0;
                }
                if (string.IsNullOrEmpty(code1))
                {
                    return 1;
                }
                if (string.IsNullOrEmpty(code2))
                {
                    return -1;
                }
                return StringTool.Compare(code1, code2, collationType);
            });

            // The third key orders by the union's representative Hojo code, then kana, then name,
            // then union ID. Unknown unions sort last.
            comparisonList.Add((item1, item2) =>
            {
                BEHojoSimple hojo1 = null;
                BEHojoSimple hojo2 = null;
                hojoDictionary.TryGetValue(item1.Hojo, out hojo1);
                hojoDictionary.TryGetValue(item2.Hojo, out hojo2);

                if (hojo1 == null && hojo2 == null)
                {
                    return 0;
                }
                if (hojo1 == null)
                {
                    return 1;
                }
                if (hojo2 == null)
                {
                    return -1;
                }
                int result = StringTool.Compare(hojo1.Code, hojo2.Code, collationType);
                if (result == 0)
                {
                    result = StringTool.Compare(hojo1.Kana, hojo2.Kana, collationType);
                }
                if (result == 0)
                {
                    result = StringTool.Compare(hojo1.Name, hojo2.Name, collationType);
                }
                if (result == 0)
                {
                    result = hojo1.HojoUnionId.CompareTo(hojo2.HojoUnionId);
                }

                return result;
            });

            // The keys are chained in the order they were added. Example: (Bu "A", Hojo "002"),
            // (group "G1", Hojo "001") and (Bu "A", Hojo "001") sort to A/001, A/002, G1/001.
            outputCandidateList.Sort(CustomCompare(comparisonList));
        }

        /// <summary>
        /// Sortの比較メソッドに渡すデリゲートを作成する
        /// </summary>
        /// <param name="comparisonList">比較条件リスト</param>
        /// <returns>比較デリゲート</returns>
        private static Comparison<BEOutputCandidate> CustomCompare(List<Comparison<BEOutputCandidate>> comparisonList)
        {
            // The returned comparison uses the first key that gives a nonzero result. When all
            // keys tie, or the list is empty, it returns 0, and List.Sort then gives no fixed
            // order for those items.
            return (item1, item2) =>
            {
                var result = 0;
                for (int i = 0; i < comparisonList.Count; i++)
                {
                    result = comparisonList[i](item1, item2);
                    if (result != 0)
                    {
                        break;
                    }
                }

                return result;
            };
        }

        #endregion
    }
}
