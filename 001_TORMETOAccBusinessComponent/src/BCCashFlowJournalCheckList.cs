/*
 * Serves the cash-flow journal check list report through three entry points: finding the journal
 * IDs that match a search condition, reading the printable headers and detail rows for those IDs,
 * and listing which departments or department groups have any matching data. FindIdList and
 * FindOutputCandidate follow the same path: sync locally cached masters, run a constraint list
 * through a BCCashFlowJournalCheckListMethodContext, adjust the condition's from/to ranges, then
 * copy it into a BECashFlowJournalCheckListIdListCondition for the data access layer. ReadOutput
 * takes the ID list FindIdList produces, loads the master lock list, marks locked detail rows, and
 * splits the rows into balanced journal groups.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// キャッシュ・フロー仕訳チェックリストの業務コンポーネントです。
    /// </summary>
    [TORMETO.BaseFramework.ExceptionContext(
        BCCashFlowJournalCheckList.Name,
        BCCashFlowJournalCheckList.Code,
        ServerLayerType.BusinessComponent)]
    [TORMETO.BaseFramework.LoggingContext()]
    [SessionContext()]
    public class BCCashFlowJournalCheckList :
        System.ContextBoundObject,
        TORMETO.Acc.BusinessComponent.IBCCashFlowJournalCheckList
    {
        #region 定数

        internal const string Name = "キャッシュ・フロー仕訳チェックリスト";

        internal const string Code = "BCCFJ";

        internal const string ExpErrCode = "900";

        /// <summary>
        /// Each method code is used both as the context's MethodCode and, with ExpErrCode appended,
        /// as the MethodException error code; for example "BCCFJ052" + "900" gives "BCCFJ052900".
        /// </summary>
        internal const string MethodCode_FindIdList = "BCCFJ052";

        internal const string MethodCode_ReadOutput = "BCCFJ081";

        internal const string MethodCode_FindOutputCandidate = "BCCFJ450";

        #endregion

        #region IBCCashFlowJournalCheckListメンバ

        /// <summary>
        /// 伝票ID一覧を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>伝票ID一覧</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_FindIdList + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEJournalBookId>> FindIdList(BEAccCondition beCondition)
        {
            var beResult = new BusinessEntityResult<List<BEJournalBookId>>();

            // マスタ同期
            var cacheSync = new BCReportLocalMastersSyncCacher();
            // Both department and department-group caches are registered first and then synced in
            // one SyncCacheLocalMasters call. This happens before any constraint runs, so a sync
            // failure returns before the condition is even null-checked.
            cacheSync.SyncCachers.Add(new BuSyncCacher());
            cacheSync.SyncCachers.Add(new BuGroupSyncCacher());
            if (!cacheSync.SyncCacheLocalMasters())
            {
                // The error code passed on is the sync result's code without its first eight
                // characters, while InnerResult keeps the whole sync result for the caller.
                beResult.SetErrorInfo(cacheSync.Result.ErrorCode.Substring(8),
                    cacheSync.Result.ErrorMessage);
                beResult.InnerResult = cacheSync.Result;
                return beResult;
            }

            // 制約条件の作成
            beResult = (BusinessEntityResult<List<BEJournalBookId>>)
                new BCCashFlowJournalCheckListMethodContext(beResult)
                {
                    // The context wraps beResult, so the constraints record into that same object,
                    // and CheckConstraints hands it back as the base type, hence the cast. The
                    // null-check constraint comes first, ahead of the validation lambda that
                    // dereferences beCondition.
                    Condition = beCondition,
                    MethodCode = MethodCode_FindIdList,
                    Constraints =
                    {
                        // 検索条件の必須チェック
                        new ExceptionConstraintConditionNotNull(),
                        // 検索条件のチェック
                        new ExceptionConstraintCondition(() => beCondition.Validate_CashFlowJournalCheckList(false)),
                        // 科目Ａロックによる進行状態チェック
                        new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk, ConstraintRefMasterLock.MessageType.Calc),
                        // 計上部門Ａロックによる進行状態チェック
                        new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.PLBu, ConstraintRefMasterLock.MessageType.Calc),
                        //部門・部門グループ存在チェック
                        new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition),
                        //部門・部門グループロック
                        new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition),
                        //全科目部門管理時の部門管理モードロックチェック
                        new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk),
                        // 部門　会計期間管理部門合整性チェック
                        new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition),
                        // PL科目が選択された時の会計期間管理部門合整性チェック
                        new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.PLKmk, ConstraintBuConsistency.EntityType.Condition),
                        // 部門グループ明細存在チェック
                        new ConstraintBuGroupEntryNotExists()
                    }
                }.CheckConstraints();
            // On any constraint error the method returns before AdjastFromTo, so the caller's
            // condition is left unadjusted.
            if (beResult.Status == BusinessStatus.Error)
            {
                beResult.SetErrorInfo(beResult.ErrorCode, beResult.ErrorMessage);
                return beResult;
            }

            // 検索条件の調整
            beCondition.AdjastFromTo();

            // 検索対象伝票ID取得
            var beIdListCondition = CreateIdListCondition(beCondition);
            // AdjastFromTo runs before CreateIdListCondition because the latter copies the from/to
            // values, so the data access query sees the adjusted ranges.
            beResult.Target =
                DAFactory.Instance.CreateDaCashFlowJournalCheckList()
                    .SelectIdList(beIdListCondition);

            return beResult;
        }

        /// <summary>
        /// 一覧表検索条件からキャッシュ・フロー仕訳チェックリスト検索条件仕様へのコピーを行います。
        /// </summary>
        /// <param name="beCondition">一覧表検索条件</param>
        /// <returns>キャッシュ・フロー仕訳チェックリスト検索条件仕様</returns>
        private static BECashFlowJournalCheckListIdListCondition CreateIdListCondition(
            BEAccCondition beCondition)
        {
            // Ranges and flags are copied one to one. The journal number range comes from
            // JournalNumFrom/To, CalcType from CFCalcType, and IsInTax from OtherCondition.
            var beIdListCondition = new BECashFlowJournalCheckListIdListCondition
            {
                CalcDateFrom = beCondition.CalcDateFrom,
                CalcDateTo = beCondition.CalcDateTo,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                InputDateFrom = beCondition.InputDateFrom,
                InputDateTo = beCondition.InputDateTo,
                JournalNumberFrom = beCondition.JournalNumFrom,
                JournalNumberTo = beCondition.JournalNumTo,
                ManageClassType = beCondition.ManageClassType,
                CalcType = beCondition.CFCalcType,
                IsInTax = beCondition.OtherCondition.IsInTax,
            };

            // 部門
            if (beCondition.BuCondition.BuId != 0)
            {
                // A BuId of 0 adds nothing, leaving BuIdList empty so no department filter is set.
                // A group with a loaded BuGroup contributes its expanded IDs. A group flagged
                // IsGroup but with a null BuGroup falls through to the else branch and adds its
                // own BuId as if it were a single department.
                if (beCondition.BuCondition.IsGroup &&
                    beCondition.BuCondition.BuGroup != null)
                {
                    beIdListCondition.BuIdList.AddRange(beCondition.BuCondition.BuGroup.ExpandIdList);
                }
                else
                {
                    beIdListCondition.BuIdList.Add(beCondition.BuCondition.BuId);
                }
            }

            return beIdListCondition;
        }

        /// <summary>
        /// 伝票一覧を取得します。
        /// </summary>
        /// <param name="journalBookIdList">伝票ID一覧</param>
        /// <returns>キャッシュ・フロー仕訳チェックリスト帳票印刷データ</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_ReadOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BICashFlowJournalCheckListJournalResult ReadOutput(List<BEJournalBookId> journalBookIdList)
        {
            // The method context is built around beResult so that RetrieveMasterLockList can fill
            // MasterLockList for ConfirmsLock and work on this same result.
            var beResult = new BICashFlowJournalCheckListJournalResult();
            var methodContext = new BCCashFlowJournalCheckListMethodContext(beResult);
            methodContext.MethodCode = MethodCode_ReadOutput;

            // パラメータチェック
            if (journalBookIdList == null)
            {
                throw new TormetoBCException(
                    ErrorMessageException.GetNotNullMessage("伝票IDリスト"),
                    EventLogEntryType.Warning);
            }

            // An empty list passes these checks. A null entry or an entry whose DrCrIdList is null
            // throws a TormetoBCException as a warning before any master or journal data is read.
            journalBookIdList.ForEach(target =>
            {
                if (target == null)
                {
                    throw new TormetoBCException(
                        ErrorMessageException.GetNotNullMessage("伝票IDリスト"),
                        EventLogEntryType.Warning);
                }

                if (target.DrCrIdList == null)
                {
                    throw new TormetoBCException(
                        ErrorMessageException.GetSpecMessage("伝票IDリスト"),
                        EventLogEntryType.Warning);
                }
            });

            // The lock list must be loaded before ConfirmsLock runs, since that method only
            // searches methodContext.MasterLockList. On failure beResult is returned with no
            // headers or detail groups.
            if (!methodContext.RetrieveMasterLockList(MasterLockItemType.All))
            {
                return beResult;
            }

            // 伝票ヘッダー取得
            var daCashFlowJournalCheckList =
                DAFactory.Instance.CreateDaCashFlowJournalCheckList();
            // Headers and details are read through one data access instance from the same ID list.
            // Only the details are lock-checked and grouped, while the headers are stored as read.
            beResult.HeaderList =
                daCashFlowJournalCheckList.GetHeaderList(journalBookIdList);

            // 伝票明細取得
            var detailList = daCashFlowJournalCheckList.GetDetailList(journalBookIdList);

            // データロック確認
            ConfirmsLock(methodContext, detailList);

            // 合計金額の確認と伝票区切り
            DivisionDetails(beResult, detailList);

            return beResult;
        }

        /// <summary>
        /// データロックを確認し、ロックデータをロック設定します。
        /// キャッシュ・フロー仕訳チェックリストでの
        /// データロックを確認するマスタは
        /// 借方・貸方の科目、部門です。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <param name="detailList">伝票明細リスト</param>
        private static void ConfirmsLock(
            BCCashFlowJournalCheckListMethodContext methodContext,
            List<BECashFlowJournalCheckListDetail> detailList)
        {
            // A detail is marked locked when some Journal-type lock either has no subject ID and
            // matches the debit or credit department, or has no department ID and matches the
            // debit or credit subject. A lock with both IDs set matches nothing here. A lock with
            // both at 0 matches any detail that has a 0 department or subject on either side. Lock
            // is only ever set to true, never cleared.
            detailList.ForEach(targetDetail =>
            {
                // 借方、または、貸方の部門ＩＤ、科目ＩＤで伝票ロックに存在するかを確認し、
                // ある場合は、ロックの情報を伝票にセット
                if (methodContext.MasterLockList.Exists(targetLock =>
                    targetLock.LockType == MasterLockType.Journal &&
                        ((targetLock.LockKmkId == 0 &&
                            (targetLock.LockBuId == targetDetail.SlipData.DrBuId ||
                             targetLock.LockBuId == targetDetail.SlipData.CrBuId))
                    || (targetLock.LockBuId == 0 &&
                            (targetLock.LockKmkId == targetDetail.SlipData.DrKmkId ||
                             targetLock.LockKmkId == targetDetail.SlipData.CrKmkId)))))
                {
                    // 伝票明細がロックされているかどうか
                    targetDetail.Lock = true;
                }
            });
        }

        /// <summary>
        /// 伝票の合計金額を確認し、伝票区切りを行います。
        /// </summary>
        /// <param name="result">ビジネスエンティティ</param>
        /// <param name="detailList">伝票明細リスト</param>
        private static void DivisionDetails(
            BICashFlowJournalCheckListJournalResult result,
            List<BECashFlowJournalCheckListDetail> detailList)
        {
            // 借方金額合計
            var drMoneyTotal = decimal.Zero;
            // 貸方金額合計
            var crMoneyTotal = decimal.Zero;
            // 伝票内伝票ヘッダーID
            var headerId = 0;
            // 伝票明細リスト
            var details = new List<BECashFlowJournalCheckListDetail>();
            // 伝票区切り
            detailList.ForEach(detail =>
                {
                    // 表示する伝票が違っていたら貸借金額の集計を初期化してリストを作成する
                    if (headerId != detail.SlipData.JournalHeaderId)
                    {
                        // When a new header ID starts with unbalanced totals, the partial rows of
                        // the previous journal are stored as their own group. Zero totals mean the
                        // rows were already flushed by the balance check, so nothing empty is
                        // added.
                        if (drMoneyTotal != decimal.Zero || crMoneyTotal != decimal.Zero)
                        {
                            result.DetailList.Add(details);
                        }
                        drMoneyTotal = decimal.Zero;
                        crMoneyTotal = decimal.Zero;
                        details = new List<BECashFlowJournalCheckListDetail>();
                    }
                    headerId = detail.SlipData.JournalHeaderId;

                    details.Add(detail);
                    // Tax money is included on each side. For example, rows dr 100+10/cr 0 and dr
                    // 0/cr 110 give totals 110 and 110, so the two rows become one group.
                    drMoneyTotal += detail.SlipData.DrMoney + detail.SlipData.DrTaxMoney;
                    crMoneyTotal += detail.SlipData.CrMoney + detail.SlipData.CrTaxMoney;
                    // A group closes as soon as the running totals are equal, so one header can
                    // yield several groups. A row with all four amounts at zero makes 0 == 0 and
                    // forms a group by itself.
                    if (drMoneyTotal == crMoneyTotal)
                    {
                        result.DetailList.Add(details);
                        drMoneyTotal = decimal.Zero;
                        crMoneyTotal = decimal.Zero;
                        details = new List<BECashFlowJournalCheckListDetail>();
                    }
                });

            // Rows left unbalanced after the last detail are stored as a final group. Balanced
            // leftovers were already flushed, so details is empty whenever both totals are zero
            // here.
            if (drMoneyTotal != decimal.Zero || crMoneyTotal != decimal.Zero)
            {
                result.DetailList.Add(details);
            }
        }
        #endregion

        #region その他(印刷)
        /// <summary>
        /// 印刷候補一覧表を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <param name="buOutputCondition">部門出力条件</param>
        /// <returns>印刷候補一覧表</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(
            BEAccCondition beCondition,
            BuOutputCondition buOutputCondition)
        {
            // Only the department-group cache is synced here, and the constraint list is shorter
            // than FindIdList's: null checks on both arguments plus the condition validation, with
            // no lock or consistency checks.
            var beResult = new BusinessEntityResult<List<BEOutputCandidate>>();

            // 部門グループマスタの同期
            var cacheSync = new BCReportLocalMastersSyncCacher();
            cacheSync.SyncCachers.Add(new BuGroupSyncCacher());
            if (!cacheSync.SyncCacheLocalMasters())
            {
                beResult.SetErrorInfo(cacheSync.Result.ErrorCode.Substring(8),
                    cacheSync.Result.ErrorMessage);
                beResult.InnerResult = cacheSync.Result;
                return beResult;
            }

            // 制約条件の作成
            var methodContext = new BCCashFlowJournalCheckListMethodContext(beResult);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindOutputCandidate;
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintBuOutputConditionNotNull(buOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_CashFlowJournalCheckList(false)));
            beResult =
                (BusinessEntityResult<List<BEOutputCandidate>>)methodContext.CheckConstraints();
            if (beResult.Status == BusinessStatus.Error)
            {
                return beResult;
            }

            // The from/to adjustment happens only after validation succeeds and before the
            // condition is copied at 346. If RetrieveComp then returns false, the result from the
            // constraint check is returned with no Target.
            beCondition.AdjastFromTo();

            if (!methodContext.RetrieveComp())
            {
                return beResult;
            }

            var beIdListCondition = CreateIdListCondition(beCondition);
            beResult.Target = CreateOutputCandidateList(buOutputCondition, beIdListCondition);

            return beResult;
        }

        /// <summary>
        /// 印刷候補一覧表作成
        /// </summary>
        /// <param name="buOutputCondition">部門出力条件</param>
        /// <param name="beCondition">キャッシュ・フロー仕訳チェックリスト検索条件仕様</param>
        /// <returns>印刷候補一覧表</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(
            BuOutputCondition buOutputCondition,
            BECashFlowJournalCheckListIdListCondition beCondition)
        {
            var outputCandidateList = new List<BEOutputCandidate>();

            // 部門を複数選択する場合があるため、
            // ここで対象となる部門条件の一覧を作成する。
            var buList = new List<BuCondition>();
            // SelectAll becomes a single non-group entry with BuId 0. Because the department list
            // stays empty for it, it asks whether any data exists at all, and a match yields one
            // candidate carrying BuId 0.
            if (buOutputCondition.SelectType == SelectType.SelectAll)
            {
                buList.Add(new BuCondition { IsGroup = false, BuId = 0 });
            }
            else
            {
                buList.AddRange(buOutputCondition.BuIdList);
            }
            // 部門グループ構成情報を取得
            var buGroupList = BCReportTool.LoadBuGroup(900, buOutputCondition);

            // A single condition object is reused for every entry, so BuIdList is cleared first.
            // Otherwise IDs from an earlier department or group would carry into the next
            // existence check.
            buList.ForEach(buCondition =>
            {
                beCondition.BuIdList.Clear();
                if (buCondition.IsGroup)
                {
                    // Groups missing from the loaded group map, or whose expansion is empty, are
                    // skipped. The return only leaves this ForEach iteration, so no candidate is
                    // added and no query runs for them.
                    if (!buGroupList.ContainsKey(buCondition.BuId))
                    {
                        return;
                    }

                    var group = buGroupList[buCondition.BuId];

                    if (group.ExpandIdList.Count == 0)
                    {
                        return;
                    }

                    beCondition.BuIdList.AddRange(group.ExpandIdList);
                }
                else
                {
                    // A non-group BuId of 0 or less adds no ID, so the query for that entry runs
                    // without a department filter.
                    if (buCondition.BuId > 0)
                    {
                        beCondition.BuIdList.Add(buCondition.BuId);
                    }
                }

                var daCashFlowJournalCheckList =
                    DAFactory.Instance.CreateDaCashFlowJournalCheckList();
                // A candidate is added only when the data access layer reports matching data. It
                // keeps the original BuCondition, group or single department, rather than the
                // expanded IDs.
                if (daCashFlowJournalCheckList.IsExist(beCondition))
                {
                    var beOutputCandidate = new BEOutputCandidate
                    {
                        Bu = buCondition
                    };
                    outputCandidateList.Add(beOutputCandidate);
                }
            });
            // Candidates appear in the order of SelectAll's single entry or of
            // buOutputCondition.BuIdList, and an empty result list means no selected entry had
            // data.
            return outputCandidateList;
        }
        #endregion
    }
}
