/*
 * Serves the funds journal book report in two variants, cash flow and financing, each with four
 * public operations: list matching journal IDs, step to the neighbouring item by code, compute
 * per-row amounts for given journal IDs, and find which item (and, for cash flow, which bu)
 * combinations have data. Every public method builds a BCFundsJournalBookMethodContext around its
 * result object, runs a constraint list and syncs local master caches, returning early on an
 * error. The list, neighbour and candidate paths all build their data-access query through
 * CreateIdListCondition. The output path turns each detail row into FundsCalcFlags, then into
 * signed fund, PL and total amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>資金繰実績明細書BC[会計]層クラスです。</summary>
    [ExceptionContext(BCFundsJournalBook.Name, BCFundsJournalBook.Code, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    public class BCFundsJournalBook : ContextBoundObject, IBCFundsJournalBook
    {
        /// <summary>
        /// Name and Code feed the ExceptionContext attribute on the class. Each method code below
        /// is eight characters long and is joined with ExpErrCode in a MethodException attribute,
        /// so FindIdList errors carry "BCFJB052" + "900" = "BCFJB052900".
        /// </summary>
        internal const string Name = "キャッシュ・フロー明細書";
        internal const string Code = "BCFJB";
        /// <summary>
        /// Used only as the suffix of the method codes in the MethodException attributes.
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// The cash-flow and financing variants of the same operation share one method code, so the
        /// code alone does not tell which variant failed.
        /// </summary>
        private const string MethodCode_FindIdList = "BCFJB052";
        private const string MethodCode_FindNeighbor = "BCFJB053";
        private const string MethodCode_ReadOutput = "BCFJB081";
        private const string MethodCode_FindOutputCandidate = "BCFJB450";

        /// <summary>会計一覧の資金繰実績仕訳IDを取得します。</summary>
        /// <param name="beCondition">資金繰実績明細書用条件エンティティ</param>
        /// <returns>資金繰実績仕訳ID一覧</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindIdList + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEFundsJournalDataId>> FindIdList_CashFlow(BEAccCondition beCondition)
        {
            // The steps run in a fixed order: master caches are synced first, then the constraint
            // list is checked, and the data layer is queried only when both succeed. Each failure
            // returns the partly filled result.
            var returnValue = new BusinessEntityResult<List<BEFundsJournalDataId>>();

            // 制約評価
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            // The cash-flow paths sync four caches (kmk, hojo, bu, bu group). The financing paths
            // leave hojo out, and no financing calculation below reads hojo data.
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new HojoSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            // When SyncCacheLocalMasters returns false the method stops before any constraint
            // runs, and the cacher's Result supplies the code, message and inner result.
            if (!syncCacher.SyncCacheLocalMasters())
            {
                // Substring(8) drops the first eight characters of the cacher's error code before
                // it becomes this result's code; an inner code shaped like "BCFJB052900" would
                // leave "900". The whole inner result is kept in InnerResult.
                returnValue.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                returnValue.InnerResult = syncCacher.Result;

                return returnValue;
            }

            // The cast restores the concrete result type from what CheckConstraints returns. The
            // list is the same one FindNeighbor_CashFlow uses, and its last entry,
            // ConstraintCannotCalcCashFlowItem, is defined at the end of this class.
            returnValue = (BusinessEntityResult<List<BEFundsJournalDataId>>)new BCFundsJournalBookMethodContext(returnValue)
            {
                MethodCode = BCFundsJournalBook.MethodCode_FindIdList,
                Condition = beCondition,
                Constraints =
                {
                    new ExceptionConstraintConditionNotNull(),
                    new ExceptionConstraintCondition(() => beCondition.Validate_FundsJournalBook_CashFlow(false, true)),
                    new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
                        ConstraintExsistRefMasterCondition.ConditionType.Condition),
                    new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.CashFlowItem,
                        ConstraintExsistRefMasterCondition.ConditionType.Condition),
                    new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk,
                        ConstraintRefMasterLock.MessageType.Calc),
                    new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.PLBu,
                        ConstraintRefMasterLock.MessageType.Calc),
                    new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                        ConstraintRefMasterLockRefMaster.EntityType.Condition),
                    new ConstraintRefMasterLockBuBuManageMode(
                        ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk),
                    new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None,
                        ConstraintBuConsistency.EntityType.Condition),
                    new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.PLKmk,
                        ConstraintBuConsistency.EntityType.Condition),
                    new ConstraintBuGroupEntryNotExists(),
                    new ConstraintCannotCalcCashFlowItem(),
                },
            }.CheckConstraints();
            // Only the Error status stops here; any other status lets the ID query run.
            if (returnValue.Status == BusinessStatus.Error)
            {
                return returnValue;
            }

            // ID一覧取得
            BEFundsJournalBookIdListCondition beIdListCondition = this.CreateIdListCondition(beCondition);
            // A new DAFundsJournalBook is created for the call, and the returned list is stored as
            // Target unchanged, so an empty list comes back as a normal result.
            returnValue.Target = DAFactory.Instance.CreateDAFundsJournalBook().SelectIdList_CashFlow(beIdListCondition);

            return returnValue;
        }

        /// <summary>会計一覧の資金繰実績仕訳IDを取得します。</summary>
        /// <param name="beCondition">資金繰実績明細書用条件エンティティ</param>
        /// <returns>資金繰実績仕訳ID一覧</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindIdList + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEFundsJournalDataId>> FindIdList_Financing(BEAccCondition beCondition)
        {
            // Mirrors FindIdList_CashFlow for financing items, with the same order of sync,
            // constraint check and query. The constraint list is shorter: it has no bu or bu-group
            // entries and checks the financing item instead of the cash-flow item.
            var returnValue = new BusinessEntityResult<List<BEFundsJournalDataId>>();

            // 制約評価
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                returnValue.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                returnValue.InnerResult = syncCacher.Result;

                return returnValue;
            }

            returnValue = (BusinessEntityResult<List<BEFundsJournalDataId>>)new BCFundsJournalBookMethodContext(returnValue)
            {
                MethodCode = BCFundsJournalBook.MethodCode_FindIdList,
                Condition = beCondition,
                Constraints =
                {
                    new ExceptionConstraintConditionNotNull(),
                    new ExceptionConstraintCondition(() => beCondition.Validate_FundsJournalBook_Financing(false, true)),
                    new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.FinancingItem,
                        ConstraintExsistRefMasterCondition.ConditionType.Condition),
                    new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk,
                        ConstraintRefMasterLock.MessageType.Calc),
                    new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu,
                        ConstraintRefMasterLock.MessageType.Calc),
                    new ConstraintCannotCalcFinancingItem(),
                },
            }.CheckConstraints();
            if (returnValue.Status == BusinessStatus.Error)
            {
                return returnValue;
            }

            // ID一覧取得
            BEFundsJournalBookIdListCondition beIdListCondition = this.CreateIdListCondition(beCondition);
            // CreateIdListCondition fills both item IDs whichever variant calls it; this call
            // selects the financing query.
            returnValue.Target = DAFactory.Instance.CreateDAFundsJournalBook().SelectIdList_Financing(beIdListCondition);

            return returnValue;
        }

        /// <summary>資金繰実績明細書仕訳ID一覧取得エンティティを生成します。</summary>
        private BEFundsJournalBookIdListCondition CreateIdListCondition(BEAccCondition beCondition)
        {
            // Copies the calc date, journal class, input date, journal number and manage-class
            // ranges straight across, then both item IDs, the bu filter, a cloned label setting,
            // the calc type and the in-tax flag. Both ID-list methods, both neighbour searches and
            // both candidate builders call it, so a field added here reaches every query path.
            var condition = new BEFundsJournalBookIdListCondition();

            condition.CalcDateFrom = beCondition.CalcDateFrom;
            condition.CalcDateTo = beCondition.CalcDateTo;
            condition.JournalClassFrom = beCondition.JournalClassFrom;
            condition.JournalClassTo = beCondition.JournalClassTo;
            condition.InputDateFrom = beCondition.InputDateFrom;
            condition.InputDateTo = beCondition.InputDateTo;
            condition.JournalNumberFrom = beCondition.JournalNumFrom;
            condition.JournalNumberTo = beCondition.JournalNumTo;
            condition.ManageClassType = beCondition.ManageClassType;

            // Both item IDs are copied whichever variant calls, and the data-access method that
            // receives the condition is what differs between the two paths.
            condition.CashFlowItemId = beCondition.CashFlowItem;
            condition.FinancingItemId = beCondition.FinancingItem;

            // BuId 0 means no bu was chosen and nothing is added to BuIdList. The cash-flow
            // candidate builder uses this by passing BuId 0 when no bu is selected.
            if (beCondition.BuCondition.BuId != 0)
            {
                // A group with a loaded BuGroup adds its whole ExpandIdList, so a group expanding
                // to 3, 5 and 8 adds three IDs. A group whose BuGroup is null falls to the else
                // branch and adds its own BuId as a single entry.
                if (beCondition.BuCondition.IsGroup && beCondition.BuCondition.BuGroup != null)
                {
                    condition.BuIdList.AddRange(beCondition.BuCondition.BuGroup.ExpandIdList);
                }
                else
                {
                    condition.BuIdList.Add(beCondition.BuCondition.BuId);
                }
            }

            // Stores a Clone() of the label setting rather than the condition's own reference.
            condition.LabelSetting = beCondition.LabelSetting.Clone();
            condition.CalcType = beCondition.CFCalcType;
            condition.IsInTax = beCondition.OtherCondition.IsInTax;

            return condition;
        }

        /// <summary>同一会計帳簿の前後キャッシュ・フロー項目IDを取得する</summary>
        /// <param name="beCondition">資金繰実績明細書用条件エンティティ</param>
        /// <param name="next">true: 翌項目を検索/False: 前項目を検索</param>
        /// <returns>該当するキャッシュ・フロー項目のID</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindNeighbor + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult FindNeighbor_CashFlow(BEAccCondition beCondition, bool next)
        {
            // Returns in BusinessValue the ID of the next (next = true) or previous cash-flow item
            // by code that has journal data under the same condition, or 0 when none qualifies. It
            // runs the same sync and constraints as FindIdList_CashFlow, then reads the database
            // collation before any sorting, because the code comparison depends on it.
            var returnValue = new BusinessIntResult();

            // 制約評価
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new HojoSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                returnValue.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                returnValue.InnerResult = syncCacher.Result;

                return returnValue;
            }

            // The context is kept in a variable, unlike in FindIdList, because its CollationType
            // is read after the constraint check.
            BCFundsJournalBookMethodContext methodContext = new BCFundsJournalBookMethodContext(returnValue)
            {
                MethodCode = BCFundsJournalBook.MethodCode_FindNeighbor,
                Condition = beCondition,
                Constraints =
                {
                    new ExceptionConstraintConditionNotNull(),
                    new ExceptionConstraintCondition(() => beCondition.Validate_FundsJournalBook_CashFlow(false, true)),
                    new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
                        ConstraintExsistRefMasterCondition.ConditionType.Condition),
                    new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.CashFlowItem,
                        ConstraintExsistRefMasterCondition.ConditionType.Condition),
                    new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk,
                        ConstraintRefMasterLock.MessageType.Calc),
                    new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.PLBu,
                        ConstraintRefMasterLock.MessageType.Calc),
                    new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                        ConstraintRefMasterLockRefMaster.EntityType.Condition),
                    new ConstraintRefMasterLockBuBuManageMode(
                        ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk),
                    new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None,
                        ConstraintBuConsistency.EntityType.Condition),
                    new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.PLKmk,
                        ConstraintBuConsistency.EntityType.Condition),
                    new ConstraintBuGroupEntryNotExists(),
                    new ConstraintCannotCalcCashFlowItem(),
                },
            };
            returnValue = (BusinessIntResult)methodContext.CheckConstraints();
            if (returnValue.Status == BusinessStatus.Error)
            {
                return returnValue;
            }

            // 照合順序を取得する
            if (!methodContext.RetrieveDatabaseCollation()) { return returnValue; }

            // キャッシュ・フロー項目リストを取得
            BusinessEntityResult<List<BECashFlowItem>> retCashFlowItem =
                BCFactory.Instance.CreateBCCashFlowItem().Find(new BECashFlowItemCondition());
            // All cash-flow items are loaded with an empty condition, because the neighbour search
            // needs the whole list and not only the selected item.
            if (retCashFlowItem.Status == BusinessStatus.Error)
            {
                returnValue.SetErrorInfo(retCashFlowItem.ErrorCode.Substring(8), retCashFlowItem.ErrorMessage);
                returnValue.InnerResult = retCashFlowItem;
                return returnValue;
            }

            // GetNeighborCashFlowItemId sorts and trims this item list in place.
            returnValue.BusinessValue = this.GetNeighborCashFlowItemId(beCondition, retCashFlowItem.Target, next,
                methodContext.CollationType);

            return returnValue;
        }

        /// <summary>
        /// Sorts the items by code, ascending when next is true and descending otherwise, drops
        /// everything up to and including the selected item, and returns the first remaining item
        /// that passes the filter below. Example: with codes 10, 20, 30, 40 and 20 selected, next
        /// searches 30 then 40; previous sorts 40, 30, 20, 10 and leaves only 10. Returns 0 when
        /// nothing qualifies.
        /// </summary>
        private int GetNeighborCashFlowItemId(BEAccCondition beCondition, List<BECashFlowItem> cashFlowItemList,
            bool next, DatabaseCollationType collation)
        {
            // コード順に並び替え、検索条件で指定したキャッシュ・フロー項目の位置を取得する
            cashFlowItemList.Sort(this.CreateCashFlowItemCodeComparison(collation, next));
            // If the selected ID is not in the list, FindIndex gives -1, RemoveRange(0, 0) removes
            // nothing, and the search starts from the first item in sort order.
            int targetIndex = cashFlowItemList.FindIndex(cashFlowItem => beCondition.CashFlowItem == cashFlowItem.Id);

            // 対象項目を含め、現在の並び順で、対象項目より前にある部分を削除
            cashFlowItemList.RemoveRange(0, targetIndex + 1);

            // 指定条件にてキャッシュ・フロー明細データにあるキャッシュ・フロー項目ID一覧を取得
            BEFundsJournalBookIdListCondition condition = this.CreateIdListCondition(beCondition);
            // The filter below skips the four unique item types and the calc-type/attribute pairs
            // that ConstraintCannotCalcCashFlowItem refuses, so a returned neighbour would pass
            // that check too. Under the direct method an item with attribute Indirect is skipped,
            // while Direct or any other attribute is kept. An item must also appear in this ID
            // list, and Contains runs once for each item tested.
            List<int> cashFlowItemIdList =
                DAFactory.Instance.CreateDAFundsJournalBook().SelectFundsItemIdList_CashFlow(condition);

            // 取得した仕訳データのキャッシュ・フロー項目IDの情報を持っているものを先頭から検索し、あればそのIDを、なければ0を返す
            BECashFlowItem findCashFlowItem = cashFlowItemList.Find(beCashFlowItem =>
                beCashFlowItem.UniqueItemType != CfUniqueItemType.CashPackET &&
                beCashFlowItem.UniqueItemType != CfUniqueItemType.DemandDepositPackET &&
                beCashFlowItem.UniqueItemType != CfUniqueItemType.BalanceTaxDiscount &&
                beCashFlowItem.UniqueItemType != CfUniqueItemType.BalanceTaxTax &&
                ((beCondition.CFCalcType != CFCalcType.DirectMethod ||
                  beCashFlowItem.AttributeType != CfAttributeType.Indirect) &&
                 (beCondition.CFCalcType != CFCalcType.IndirectMethod ||
                  beCashFlowItem.AttributeType != CfAttributeType.Direct)) &&
                cashFlowItemIdList.Contains(beCashFlowItem.Id));

            // Find takes the first match in sort order, so the nearest qualifying code wins; no
            // match (null) becomes 0.
            return findCashFlowItem != null ? findCashFlowItem.Id : 0;
        }

        /// <summary>
        /// Builds the code comparison for List.Sort. isAscending receives the caller's next flag,
        /// and descending order comes from swapping the two arguments. StringTool.Compare is given
        /// the collation type read from the database.
        /// </summary>
        private Comparison<BECashFlowItem> CreateCashFlowItemCodeComparison(DatabaseCollationType collation,
            bool isAscending)
        {
            if (isAscending)
            {
                return (masterCode1, masterCode2) =>
                    StringTool.Compare(masterCode1.Code, masterCode2.Code, collation);
            }
            else
            {
                return (masterCode1, masterCode2) =>
                    StringTool.Compare(masterCode2.Code, masterCode1.Code, collation);
            }
        }

        /// <summary>同一会計帳簿の前後資金繰計算項目IDを取得する</summary>
        /// <param name="beCondition">資金繰実績明細書用条件エンティティ</param>
        /// <param name="next">true: 翌項目を検索/False: 前項目を検索</param>
        /// <returns>該当する資金繰計算項目のID</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindNeighbor + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult FindNeighbor_Financing(BEAccCondition beCondition, bool next)
        {
            // Same flow as FindNeighbor_CashFlow for financing items: sync without hojo, the
            // financing constraint list, the collation, the full financing item list, then
            // GetNeighborFinancingItemId.
            var returnValue = new BusinessIntResult();

            // 制約評価
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                returnValue.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                returnValue.InnerResult = syncCacher.Result;

                return returnValue;
            }

            BCFundsJournalBookMethodContext methodContext = new BCFundsJournalBookMethodContext(returnValue)
            {
                MethodCode = BCFundsJournalBook.MethodCode_FindNeighbor,
                Condition = beCondition,
                Constraints =
                {
                    new ExceptionConstraintConditionNotNull(),
                    new ExceptionConstraintCondition(() => beCondition.Validate_FundsJournalBook_Financing(false, true)),
                    new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.FinancingItem,
                        ConstraintExsistRefMasterCondition.ConditionType.Condition),
                    new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk,
                        ConstraintRefMasterLock.MessageType.Calc),
                    new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu,
                        ConstraintRefMasterLock.MessageType.Calc),
                    new ConstraintCannotCalcFinancingItem(),
                },
            };
            returnValue = (BusinessIntResult)methodContext.CheckConstraints();
            if (returnValue.Status == BusinessStatus.Error)
            {
                return returnValue;
            }

            // 照合順序を取得する
            if (!methodContext.RetrieveDatabaseCollation()) { return returnValue; }

            // 資金繰計算項目リストを取得
            BusinessEntityResult<List<BEFinancingItem>> retFinancingItem =
                BCFactory.Instance.CreateBCFinancingItem().Find(new BEFinancingItemCondition());
            if (retFinancingItem.Status == BusinessStatus.Error)
            {
                returnValue.SetErrorInfo(retFinancingItem.ErrorCode.Substring(8), retFinancingItem.ErrorMessage);
                returnValue.InnerResult = retFinancingItem;
                return returnValue;
            }

            returnValue.BusinessValue = this.GetNeighborFinancingItemId(beCondition, retFinancingItem.Target, next,
                methodContext.CollationType);

            return returnValue;
        }

        /// <summary>
        /// Same sort-and-trim search as GetNeighborCashFlowItemId. The filter skips only the two
        /// WithholdTax unique types that ConstraintCannotCalcFinancingItem refuses, and it has no
        /// calc-type test because the financing path takes no calc type.
        /// </summary>
        private int GetNeighborFinancingItemId(BEAccCondition beCondition, List<BEFinancingItem> financingItemList,
            bool next, DatabaseCollationType collation)
        {
            // コード順に並び替え、検索条件で指定した資金繰計算項目の位置を取得する
            financingItemList.Sort(this.CreateFinancingItemCodeComparison(collation, next));
            // A selected ID that is not found again gives -1, and nothing is removed.
            int targetIndex =
                financingItemList.FindIndex(financingItem => beCondition.FinancingItem == financingItem.Id);

            // 対象項目を含め、現在の並び順で、対象項目より前にある部分を削除
            financingItemList.RemoveRange(0, targetIndex + 1);

            // 指定条件にて資金繰明細データにある資金繰計算項目ID一覧を取得
            BEFundsJournalBookIdListCondition condition = this.CreateIdListCondition(beCondition);
            List<int> financingItemIdList =
                DAFactory.Instance.CreateDAFundsJournalBook().SelectFundsItemIdList_Financing(condition);

            // 取得した仕訳データの資金繰計算項目IDの情報を持っているものを先頭から検索し、あればそのIDを、なければ0を返す
            BEFinancingItem findFinancingItem = financingItemList.Find(beFinancingItem =>
                beFinancingItem.UniqueItemType != FnUniqueItemType.WithholdTaxDiscount &&
                beFinancingItem.UniqueItemType != FnUniqueItemType.WithholdTaxTax &&
                financingItemIdList.Contains(beFinancingItem.Id));

            // 0 is returned when no remaining item appears in the journal data list.
            return findFinancingItem != null ? findFinancingItem.Id : 0;
        }

        /// <summary>
        /// Same comparison as CreateCashFlowItemCodeComparison, typed for BEFinancingItem.
        /// </summary>
        private Comparison<BEFinancingItem> CreateFinancingItemCodeComparison(DatabaseCollationType collation,
            bool isAscending)
        {
            if (isAscending)
            {
                return (masterCode1, masterCode2) =>
                    StringTool.Compare(masterCode1.Code, masterCode2.Code, collation);
            }
            else
            {
                return (masterCode1, masterCode2) =>
                    StringTool.Compare(masterCode2.Code, masterCode1.Code, collation);
            }
        }

        /// <summary>指定した仕訳でキャッシュ・フロー用明細情報を計算する</summary>
        /// <param name="journalDataIdList">取得対象仕訳一覧</param>
        /// <param name="cashFlowItemId">対象キャッシュ・フロー項目ID</param>
        /// <param name="calcType">キャッシュ・フロー計算方式</param>
        /// <param name="isInTax">true: 内税対象/false: 外税対象</param>
        /// <returns>取得結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_ReadOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BIFundsJournalBookJournalResult ReadOutput_CashFlow(List<BEFundsJournalDataId> journalDataIdList,
            int cashFlowItemId, CFCalcType calcType, bool isInTax)
        {
            // Builds the cash-flow detail rows for an ID list such as FindIdList_CashFlow returns.
            // Headers and raw details are read, details whose bu is locked are marked, masters are
            // joined in, and each detail becomes signed fund, PL and total amounts for one
            // cash-flow item. Here the ID-list constraints run before the cache sync, the reverse
            // of FindIdList. RetrieveComp must come before RetrieveKmkList, which reads
            // Comp.DefaultKmkAttributePattern.
            var returnValue = new BIFundsJournalBookJournalResult();

            // 制約評価
            BCFundsJournalBookMethodContext methodContext = new BCFundsJournalBookMethodContext(returnValue)
            {
                MethodCode = BCFundsJournalBook.MethodCode_ReadOutput,
                Targets = journalDataIdList,
            };
            // Targets, not Condition, carries the input here, so the two collection constraints
            // check the ID list itself.
            methodContext.SetEntityName("キャッシュ・フロー仕訳ID");
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEFundsJournalDataId>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEFundsJournalDataId>());
            returnValue = (BIFundsJournalBookJournalResult) methodContext.CheckConstraints();
            if (returnValue.Status == BusinessStatus.Error)
            {
                return returnValue;
            }

            // 同期キャッシュ処理
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            // The same four caches as FindIdList_CashFlow are synced, since hojo is read and
            // joined below.
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new HojoSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                returnValue.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                returnValue.InnerResult = syncCacher.Result;

                return returnValue;
            }

            // 自社情報取得
            if (!methodContext.RetrieveComp()) { return returnValue; }

            // 部門マスタ-ロック情報取得
            if (!methodContext.RetrieveMasterLockList(MasterLockItemType.Bu)) { return returnValue; }

            // 科目情報取得
            if (!methodContext.RetrieveKmkList(methodContext.Comp.DefaultKmkAttributePattern, true)) { return returnValue; }

            // 補助情報取得
            BusinessEntityResult<List<BEHojo>> retHojo = BCFactory.Instance.CreateBCHojo().Find(
                new BEHojoCondition() { ByCache = true });
            // Hojo records are read with ByCache = true after the hojo cache sync above. They are
            // joined into the details and used for kmks in hojo priority mode.
            if (retHojo.Status == BusinessStatus.Error)
            {
                returnValue.SetErrorInfo(retHojo.ErrorCode.Substring(8), retHojo.ErrorMessage);
                returnValue.InnerResult = retHojo;
                return returnValue;
            }

            // キャッシュ・フロー項目取得
            BusinessEntityResult<List<BECashFlowItem>> retCashFlowItem =
                BCFactory.Instance.CreateBCCashFlowItem().Find(new BECashFlowItemCondition() {Id = cashFlowItemId});
            if (retCashFlowItem.Status == BusinessStatus.Error)
            {
                returnValue.SetErrorInfo(retCashFlowItem.ErrorCode.Substring(8), retCashFlowItem.ErrorMessage);
                returnValue.InnerResult = retCashFlowItem;
                return returnValue;
            }
            // Target[0] is taken as the item matching Id = cashFlowItemId. Its Id and
            // UniqueItemType, together with calcType, decide every amount below.
            BECashFlowItem beCashFlowItem = retCashFlowItem.Target[0];

            // 実績仕訳書を取得
            DAFundsJournalBook daFundsJournalBook = DAFactory.Instance.CreateDAFundsJournalBook();
            // HeaderList goes into the result as read, while the detail list is processed further
            // before it becomes DetailList.
            returnValue.HeaderList = daFundsJournalBook.GetHeaderList(journalDataIdList);
            // The master-lock marking and the join both run before CalculateCashFlowDetail, which
            // reads each slip's kmk, hojo and tax kmk. The join passes null for its last four
            // lists.
            List<BEFundsJournalBookDetail> detailList = daFundsJournalBook.GetDetailList_CashFlow(journalDataIdList);

            // 取得した仕訳データの明細一覧について、マスタ-ロック情報を取得する
            this.SetMasterLock(detailList, methodContext.MasterLockListBu);

            // 取得した仕訳データと各マスタを結合する
            detailList.Join(returnValue.HeaderList, methodContext.KmkList,
                retHojo.Target, null, null, null, null);

            // エンティティ：キャッシュ・フロー計算項目エンティティを元に、キャッシュ・フロー情報を算出
            returnValue.DetailList = this.CalculateCashFlowDetail(detailList, beCashFlowItem, calcType, isInTax);

            return returnValue;
        }

        /// <summary>
        /// Marks a detail as locked when some lock in the list has type Kmk, LockKmkId 0 and a
        /// LockBuId equal to the slip's DrBuId or CrBuId. A lock on bu 7, for example, marks every
        /// slip with DrBuId or CrBuId 7. Lock is only set to true here and is never cleared. The
        /// list comes from RetrieveMasterLockList(MasterLockItemType.Bu).
        /// </summary>
        private void SetMasterLock(List<BEFundsJournalBookDetail> detailList,
            List<BEMasterLock> masterLockList)
        {
            // An empty lock list skips the scan and leaves every detail as it is.
            if (masterLockList.Count == 0) { return; }

            // 取得した仕訳データの明細一覧において、ロックされているマスタが含まれていたら、明細に該当ロック情報設定
            detailList.ForEach(targetDetail =>
            {
                // ロック対象が含まれているかチェック
                if (masterLockList.Exists(targetLock =>
                    targetLock.LockType == MasterLockType.Kmk &&
                    targetLock.LockKmkId == 0 &&
                    (targetLock.LockBuId == targetDetail.SlipData.DrBuId ||
                     targetLock.LockBuId == targetDetail.SlipData.CrBuId)))
                {
                    // ロック対象が含まれていたら、ロック対象フィールドにTrueを設定する
                    targetDetail.SlipData.Lock = true;
                }
            });
        }

        /// <summary>
        /// Keeps only the details whose flags are not None and that end with some non-zero amount.
        /// The kept entries are the same detail objects, updated in place by
        /// CalculateCashFlowMoney, in their original order.
        /// </summary>
        private List<BEFundsJournalBookDetail> CalculateCashFlowDetail(List<BEFundsJournalBookDetail> detailList,
            BECashFlowItem beCashFlowItem, CFCalcType calcType, bool isInTax)
        {
            var calcDetailList = new List<BEFundsJournalBookDetail>();

            detailList.ForEach(detail =>
            {
                // キャッシュ・フロー仕訳で資金伝票科目と損益伝票科目を処理すべきかどうかを取得
                FundsCalcFlags calcFlags = this.GetCashFlowCalcFlags(detail.SlipData, detail.DrCrMode,
                    beCashFlowItem.Id, calcType, isInTax);
                // None means neither the kmk/hojo nor the tax kmk of this side maps to the item,
                // so the row is skipped.
                if (calcFlags == FundsCalcFlags.None) { return; }

                // キャッシュ・フロー仕訳に関する情報を計算
                BEFundsJournalBookDetail calcDetail = this.CalculateCashFlowMoney(detail, calcFlags, beCashFlowItem,
                    calcType, isInTax);
                // A row whose fund, PL and total all come to zero is dropped, such as a
                // non-fund-trade row with no tax and no PL match.
                if (this.ExistsAnyMoney(calcDetail)) { calcDetailList.Add(calcDetail); }
            });

            return calcDetailList;
        }

        /// <summary>
        /// Decides which parts of one detail side count toward the item. KmkOrHojoFund is set when
        /// the side's kmk, or its hojo under hojo priority, maps to the item for the calc type.
        /// Under the indirect method, KmkOrHojoPL is set when a ProfitAndLoss-group kmk has the
        /// item as its PL indirect ID. Tax is set for out-of-tax totals when the tax kmk maps to
        /// the item. A fund match plus a tax match gives 1 | 4 = 5.
        /// </summary>
        private FundsCalcFlags GetCashFlowCalcFlags(BEFundsJournalBookData slipData, DrCrMode drCrMode,
            int cashFlowItemId, CFCalcType calcType, bool isInTax)
        {
            FundsCalcFlags calcFlags = FundsCalcFlags.None;

            BEKmk beKmk = this.GetDrCrKmk(slipData, drCrMode);
            // A missing or Empty kmk gives None, and the caller then skips the detail.
            if (beKmk == null || beKmk == BEKmk.Empty) { return calcFlags; }

            BEHojo beHojo = null;
            bool matchedFund = false;
            bool matchedPL = false;

            // 科目と補助のキャッシュ・フロー優先設定により、集計方法を変更する
            if (beKmk.CfPriorityMode == CfPriorityMode.Kmk)
            {
                // Under kmk priority the kmk's own item ID for this side and calc type is
                // compared. A calc type that is neither direct nor indirect yields 0 from
                // GetKmkCashFlowItemId.
                matchedFund = this.GetKmkCashFlowItemId(beKmk, drCrMode, calcType) == cashFlowItemId;

                // 科目グループ区分に「損益科目」が含まれている場合は
                // 損益伝票科目のキャッシュ・フロー項目IDもチェックする
                if (calcType == CFCalcType.IndirectMethod)
                {
                    // PL matching applies only under the indirect method; under any other calc
                    // type matchedPL stays false.
                    matchedPL = beKmk.IsGroupType(KmkAttributeGroupType.ProfitAndLoss) &&
                                   beKmk.PlCfIndirectId == cashFlowItemId;
                }
            }
            else if (beKmk.CfPriorityMode == CfPriorityMode.Hojo)
            {
                // Under hojo priority a missing or Empty hojo leaves both matches false, even when
                // the kmk itself maps to the item. Any other priority mode also leaves them false.
                beHojo = this.GetDrCrHojo(slipData, drCrMode);
                if (beHojo != null && beHojo != BEHojo.Empty)
                {
                    matchedFund = this.GetHojoCashFlowItemId(beHojo, drCrMode, calcType) == cashFlowItemId;

                    // 科目グループ区分に「損益科目」が含まれている場合は
                    // 損益伝票科目のキャッシュ・フロー項目IDもチェックする
                    if (calcType == CFCalcType.IndirectMethod)
                    {
                        // The ProfitAndLoss group test still uses the kmk, but the PL item ID is
                        // taken from the hojo.
                        matchedPL = beKmk.IsGroupType(KmkAttributeGroupType.ProfitAndLoss) &&
                                       beHojo.PlCfIndirectId == cashFlowItemId;
                    }
                }
            }

            // The fund and PL bits are set separately, so one side can contribute to both amounts.
            if (matchedFund)
            {
                calcFlags |= FundsCalcFlags.KmkOrHojoFund;
            }
            if (matchedPL)
            {
                calcFlags |= FundsCalcFlags.KmkOrHojoPL;
            }

            // 外税処理
            if (!isInTax)
            {
                // The tax kmk is compared through its own kmk item IDs whatever the priority mode.
                // With isInTax the Tax flag is never set, and CalcFundTransactionValue instead
                // adds the tax into the fund amount of fund-trade rows.
                BEKmk taxBeKmk = this.GetDrCrTaxKmk(slipData, drCrMode);
                if (taxBeKmk != null && taxBeKmk != BEKmk.Empty &&
                    this.GetKmkCashFlowItemId(taxBeKmk, drCrMode, calcType) == cashFlowItemId)
                {
                    calcFlags |= FundsCalcFlags.Tax;
                }
            }

            return calcFlags;
        }

        /// <summary>
        /// Writes FundTransactionValue, PLTransactionValue and Total onto the given detail and
        /// returns that same object. A Lending row has its fund amount negated unless the item is
        /// the PLPL unique type, and a Borrowing row only when it is. A Lending row with fund 1,000
        /// on an ordinary item becomes -1,000, and on a PLPL item it stays 1,000.
        /// </summary>
        private BEFundsJournalBookDetail CalculateCashFlowMoney(BEFundsJournalBookDetail detail,
            FundsCalcFlags calcFlags, BECashFlowItem beCashFlowItem, CFCalcType calcType, bool isInTax)
        {
            // Both raw amounts are computed before any sign is applied. The PL amount is 0 under
            // the direct method anyway, because KmkOrHojoPL is set only for the indirect method.
            decimal fundTransactionValue = this.CalcFundTransactionValue(detail, calcFlags, isInTax);
            decimal plTransactionValue = this.CalcPLTransactionValue(detail, calcFlags, isInTax);

            // 資金増減金額、損益計上金額をそれぞれ計算
            if (detail.DrCrMode == DrCrMode.BorrowingTransaction && beCashFlowItem.UniqueItemType == CfUniqueItemType.PLPL ||
                detail.DrCrMode == DrCrMode.LendingTransaction && beCashFlowItem.UniqueItemType != CfUniqueItemType.PLPL)
            {
                detail.FundTransactionValue = decimal.Negate(fundTransactionValue);
            }
            else
            {
                detail.FundTransactionValue = fundTransactionValue;
            }
            if (calcType == CFCalcType.DirectMethod)
            {
                // 直接法の場合は損益計上金額が算出されないため、常にゼロ円
                detail.PLTransactionValue = decimal.Zero;
            }
            else if (detail.DrCrMode == DrCrMode.BorrowingTransaction)
            {
                // Borrowing rows negate the PL amount and other sides keep it. An indirect
                // Borrowing row on an ordinary item with fund 1,000 and PL 300 ends with fund
                // 1,000, PL -300 and Total 700.
                detail.PLTransactionValue = decimal.Negate(plTransactionValue);
            }
            else
            {
                detail.PLTransactionValue = plTransactionValue;
            }

            // 合計項目を計算
            detail.Total = detail.FundTransactionValue + detail.PLTransactionValue;

            // The returned detail is the input object itself, not a copy made here.
            return detail;
        }

        /// <summary>指定した仕訳で資金繰実績用明細情報を計算する</summary>
        /// <param name="journalDataIdList">取得対象仕訳一覧</param>
        /// <param name="financingItemId">対象資金繰計算項目ID</param>
        /// <param name="isInTax">true: 内税対象/false: 外税対象</param>
        /// <returns>取得結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_ReadOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BIFundsJournalBookJournalResult ReadOutput_Financing(List<BEFundsJournalDataId> journalDataIdList,
            int financingItemId, bool isInTax)
        {
            // Financing counterpart of ReadOutput_CashFlow, with the same ID-list constraints and
            // the same order. It has no hojo sync or read and no master-lock marking, and only
            // Total is computed per row. RetrieveComp again precedes RetrieveKmkList because the
            // kmk list is read with Comp.DefaultKmkAttributePattern.
            var returnValue = new BIFundsJournalBookJournalResult();

            // 制約評価
            BCFundsJournalBookMethodContext methodContext = new BCFundsJournalBookMethodContext(returnValue)
            {
                MethodCode = BCFundsJournalBook.MethodCode_ReadOutput,
                Targets = journalDataIdList,
            };
            // The entity name differs from the cash-flow path, while both use the same two
            // collection constraints.
            methodContext.SetEntityName("資金繰実績仕訳ID");
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEFundsJournalDataId>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEFundsJournalDataId>());
            returnValue = (BIFundsJournalBookJournalResult)methodContext.CheckConstraints();
            if (returnValue.Status == BusinessStatus.Error)
            {
                return returnValue;
            }

            // 同期キャッシュ処理
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            // Only kmk, bu and bu group are synced here, because no hojo data is read on this
            // path.
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!syncCacher.SyncCacheLocalMasters())
            {
                returnValue.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                returnValue.InnerResult = syncCacher.Result;

                return returnValue;
            }

            // 自社情報取得
            if (!methodContext.RetrieveComp()) { return returnValue; }

            // 科目情報取得
            if (!methodContext.RetrieveKmkList(methodContext.Comp.DefaultKmkAttributePattern, true)) { return returnValue; }

            // 資金繰計算項目取得
            BusinessEntityResult<List<BEFinancingItem>> retFinancingItem =
                BCFactory.Instance.CreateBCFinancingItem()
                    .Find(new BEFinancingItemCondition() {Id = financingItemId});
            if (retFinancingItem.Status == BusinessStatus.Error)
            {
                returnValue.SetErrorInfo(retFinancingItem.ErrorCode.Substring(8), retFinancingItem.ErrorMessage);
                returnValue.InnerResult = retFinancingItem;
                return returnValue;
            }
            // Target[0] is taken as the financing item matching Id = financingItemId. Its Id and
            // AttributeType decide each row's Total.
            BEFinancingItem beFinancingItem = retFinancingItem.Target[0];

            // 実績仕訳書を取得
            DAFundsJournalBook daFundsJournalBook = DAFactory.Instance.CreateDAFundsJournalBook();
            // Only the financing detail query differs from the cash-flow path, and the headers are
            // read the same way.
            returnValue.HeaderList = daFundsJournalBook.GetHeaderList(journalDataIdList);
            List<BEFundsJournalBookDetail> detailList = daFundsJournalBook.GetDetailList_Financing(journalDataIdList);

            // 取得した仕訳データと各マスタを結合する
            detailList.Join(returnValue.HeaderList, methodContext.KmkList,
                null, null, null, null, null);

            // エンティティ：資金繰計算項目エンティティを元に、資金繰情報を算出
            returnValue.DetailList = this.CalculateFinancingDetail(detailList, beFinancingItem, isInTax);

            return returnValue;
        }

        /// <summary>
        /// Filters and calculates like CalculateCashFlowDetail, using flags from
        /// GetFinancingCalcFlags. CalculateFinancingMoney writes only Total, so ExistsAnyMoney also
        /// sees whatever fund and PL values the detail already holds. The join before this passes
        /// null for hojo, which nothing on this path reads.
        /// </summary>
        private List<BEFundsJournalBookDetail> CalculateFinancingDetail(List<BEFundsJournalBookDetail> detailList,
            BEFinancingItem beFinancingItem, bool isInTax)
        {
            var calcDetailList = new List<BEFundsJournalBookDetail>();

            detailList.ForEach(detail =>
            {
                // 資金繰仕訳で資金伝票科目と損益伝票科目を処理すべきかどうかを取得
                FundsCalcFlags calcFlags = this.GetFinancingCalcFlags(detail.SlipData, detail.DrCrMode,
                    beFinancingItem.Id, isInTax);
                // None means neither the kmk nor the tax kmk of this side maps to the financing
                // item.
                if (calcFlags == FundsCalcFlags.None) { return; }
                
                // 資金繰仕訳に関する情報を計算
                BEFundsJournalBookDetail calcDetail = this.CalculateFinancingMoney(detail, calcFlags, beFinancingItem,
                    isInTax);
                if (this.ExistsAnyMoney(calcDetail)) { calcDetailList.Add(calcDetail); }
            });

            return calcDetailList;
        }

        /// <summary>
        /// Sets KmkOrHojoFund when the side's kmk maps to the item through its Dr or Cr financing
        /// ID, and Tax when out-of-tax totals are asked and the tax kmk maps to it. KmkOrHojoPL is
        /// never set here, and hojo plays no part.
        /// </summary>
        private FundsCalcFlags GetFinancingCalcFlags(BEFundsJournalBookData slipData, DrCrMode drCrMode,
            int financingItemId, bool isInTax)
        {
            FundsCalcFlags calcFlags = FundsCalcFlags.None;

            BEKmk beKmk = this.GetDrCrKmk(slipData, drCrMode);
            // No kmk on this side yields None.
            if (beKmk == null || beKmk == BEKmk.Empty) { return calcFlags; }

            // 科目資金繰計算項目が集計対象の場合は資金伝票科目を検索フラグとして追加する
            if (this.GetKmkFinancingItemId(beKmk, drCrMode) == financingItemId)
            {
                calcFlags |= FundsCalcFlags.KmkOrHojoFund;
            }

            // 外税処理
            if (!isInTax)
            {
                // For out-of-tax totals with both kmk and tax kmk on the item, the flags are 1 | 4
                // = 5. With money 1,000 and tax 100, a fund-trade row then totals 1,100 and a
                // non-fund-trade row 0.
                BEKmk taxBeKmk = this.GetDrCrTaxKmk(slipData, drCrMode);
                if (taxBeKmk != null && taxBeKmk != BEKmk.Empty &&
                    this.GetKmkFinancingItemId(taxBeKmk, drCrMode) == financingItemId)
                {
                    calcFlags |= FundsCalcFlags.Tax;
                }
            }

            return calcFlags;
        }

        /// <summary>
        /// Puts the signed fund amount into Total only. StockIncrease and StockFinancing items flip
        /// the sign for Lending rows, and all other items flip it for Borrowing rows. Fund 500 on a
        /// Borrowing row gives Total -500 for an ordinary item and 500 for a stock item.
        /// </summary>
        private BEFundsJournalBookDetail CalculateFinancingMoney(BEFundsJournalBookDetail detail,
            FundsCalcFlags calcFlags, BEFinancingItem beFinancingItem, bool isInTax)
        {
            decimal fundTransactionValue = this.CalcFundTransactionValue(detail, calcFlags, isInTax);
            bool isStockMode = beFinancingItem.AttributeType == FnAttributeType.StockIncrease ||
                               beFinancingItem.AttributeType == FnAttributeType.StockFinancing;

            // 資金増減金額、損益計上金額をそれぞれ計算
            if (detail.DrCrMode == DrCrMode.LendingTransaction && isStockMode ||
                detail.DrCrMode == DrCrMode.BorrowingTransaction && !isStockMode)
            {
                detail.Total = decimal.Negate(fundTransactionValue);
            }
            else
            {
                detail.Total = fundTransactionValue;
            }

            return detail;
        }

        /// <summary>
        /// True when any of the three amounts is non-zero. Both detail calculations use it to drop
        /// rows that come to nothing.
        /// </summary>
        private bool ExistsAnyMoney(BEFundsJournalBookDetail detail)
        {
            return detail.FundTransactionValue != decimal.Zero ||
                   detail.PLTransactionValue != decimal.Zero ||
                   detail.Total != decimal.Zero;
        }

        /// <summary>
        /// LendingTransaction reads the Dr fields, BorrowingTransaction the Cr fields, and any
        /// other mode gives null. All five side selectors and the three item-ID helpers below use
        /// this same pairing.
        /// </summary>
        private BEKmk GetDrCrKmk(BEFundsJournalBookData slipData, DrCrMode drCrMode)
        {
            switch (drCrMode)
            {
                case DrCrMode.LendingTransaction:
                    return slipData.DrKmk;
                case DrCrMode.BorrowingTransaction:
                    return slipData.CrKmk;
            }
            return null;
        }

        /// <summary>
        /// Returns the slip's DrHojoEx or CrHojoEx by side, and null for other modes.
        /// </summary>
        private BEHojo GetDrCrHojo(BEFundsJournalBookData slipData, DrCrMode drCrMode)
        {
            switch (drCrMode)
            {
                case DrCrMode.LendingTransaction:
                    return slipData.DrHojoEx;
                case DrCrMode.BorrowingTransaction:
                    return slipData.CrHojoEx;
            }
            return null;
        }

        /// <summary>
        /// Returns the side's tax kmk. The null for other modes makes both flag methods skip the
        /// Tax check.
        /// </summary>
        private BEKmk GetDrCrTaxKmk(BEFundsJournalBookData slipData, DrCrMode drCrMode)
        {
            switch (drCrMode)
            {
                case DrCrMode.LendingTransaction:
                    return slipData.DrTaxKmk;
                case DrCrMode.BorrowingTransaction:
                    return slipData.CrTaxKmk;
            }
            return null;
        }

        /// <summary>
        /// Returns the side's amount; other modes give decimal.Zero, so such rows add nothing.
        /// </summary>
        private decimal GetDrCrMoney(BEFundsJournalBookData slipData, DrCrMode drCrMode)
        {
            switch (drCrMode)
            {
                case DrCrMode.LendingTransaction:
                    return slipData.DrMoney;
                case DrCrMode.BorrowingTransaction:
                    return slipData.CrMoney;
            }
            return decimal.Zero;
        }

        /// <summary>
        /// Returns the side's tax amount, or zero for other modes. Both amount calculations use it,
        /// for in-tax additions and for the out-of-tax subtraction.
        /// </summary>
        private decimal GetDrCrTaxMoney(BEFundsJournalBookData slipData, DrCrMode drCrMode)
        {
            switch (drCrMode)
            {
                case DrCrMode.LendingTransaction:
                    return slipData.DrTaxMoney;
                case DrCrMode.BorrowingTransaction:
                    return slipData.CrTaxMoney;
            }
            return decimal.Zero;
        }

        /// <summary>
        /// Picks one of four kmk item IDs: Lending with direct gives DrCfDirectId, Lending with
        /// indirect gives DrCfIndirectId, Borrowing with direct gives CrCfDirectId, and Borrowing
        /// with indirect gives CrCfIndirectId. Any other side or calc type gives 0.
        /// </summary>
        private int GetKmkCashFlowItemId(BEKmk beKmk, DrCrMode drCrMode, CFCalcType calcType)
        {
            if (drCrMode == DrCrMode.LendingTransaction)
            {
                if (calcType == CFCalcType.DirectMethod)
                {
                    return beKmk.DrCfDirectId;
                }
                else if (calcType == CFCalcType.IndirectMethod)
                {
                    return beKmk.DrCfIndirectId;
                }
                else
                {
                    return 0;
                }
            }
            else if (drCrMode == DrCrMode.BorrowingTransaction)
            {
                if (calcType == CFCalcType.DirectMethod)
                {
                    return beKmk.CrCfDirectId;
                }
                else if (calcType == CFCalcType.IndirectMethod)
                {
                    return beKmk.CrCfIndirectId;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same four-way choice as GetKmkCashFlowItemId, read from the hojo's fields.
        /// </summary>
        private int GetHojoCashFlowItemId(BEHojo beHojo, DrCrMode drCrMode, CFCalcType calcType)
        {
            if (drCrMode == DrCrMode.LendingTransaction)
            {
                if (calcType == CFCalcType.DirectMethod)
                {
                    return beHojo.DrCfDirectId;
                }
                else if (calcType == CFCalcType.IndirectMethod)
                {
                    return beHojo.DrCfIndirectId;
                }
                else
                {
                    return 0;
                }
            }
            else if (drCrMode == DrCrMode.BorrowingTransaction)
            {
                if (calcType == CFCalcType.DirectMethod)
                {
                    return beHojo.CrCfDirectId;
                }
                else if (calcType == CFCalcType.IndirectMethod)
                {
                    return beHojo.CrCfIndirectId;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Gives DrFinancingId for Lending rows, CrFinancingId for Borrowing rows and 0 otherwise;
        /// unlike the cash-flow helpers there is no calc-type split.
        /// </summary>
        private int GetKmkFinancingItemId(BEKmk beKmk, DrCrMode drCrMode)
        {
            if (drCrMode == DrCrMode.LendingTransaction)
            {
                return beKmk.DrFinancingId;
            }
            else if (drCrMode == DrCrMode.BorrowingTransaction)
            {
                return beKmk.CrFinancingId;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// With money 1,000 and tax 100, a fund-trade row gives 1,100 in-tax or 1,000 out-of-tax,
        /// and a non-fund-trade row gives 0 in-tax or -100 out-of-tax. The Tax flag then adds 100,
        /// so out-of-tax rows carrying both flags end at 1,100 or 0. Without KmkOrHojoFund only the
        /// Tax part counts.
        /// </summary>
        private decimal CalcFundTransactionValue(BEFundsJournalBookDetail detail, FundsCalcFlags calcFlag,
            bool isInTax)
        {
            // Starts at zero so a row with neither flag contributes nothing.
            decimal fundTransactionValue = 0;
            if ((calcFlag & FundsCalcFlags.KmkOrHojoFund) != 0)
            {
                if (detail.FundTradeMode)
                {
                    fundTransactionValue += this.GetDrCrMoney(detail.SlipData, detail.DrCrMode);
                    if (isInTax)
                    {
                        fundTransactionValue += this.GetDrCrTaxMoney(detail.SlipData, detail.DrCrMode);
                    }
                }
                else
                {
                    // 資金伝票科目の取引区分が資金非取引でかつ外税対象で集計する場合は消費税額を資金伝票科目の金額から減算
                    if (!isInTax)
                    {
                        fundTransactionValue -= this.GetDrCrTaxMoney(detail.SlipData, detail.DrCrMode);
                    }
                }
            }
            // Tax is set only for out-of-tax totals, so this addition never doubles the tax
            // already added in the in-tax branch above.
            if ((calcFlag & FundsCalcFlags.Tax) != 0)
            {
                fundTransactionValue += this.GetDrCrTaxMoney(detail.SlipData, detail.DrCrMode);
            }

            return fundTransactionValue;
        }

        /// <summary>
        /// Non-zero only when KmkOrHojoPL is set, the side's kmk is in the ProfitAndLoss group and
        /// PLTradeMode is true. Money 1,000 and tax 100 then give 1,100 in-tax or 1,000 out-of-tax.
        /// CalculateCashFlowMoney applies the sign afterwards.
        /// </summary>
        private decimal CalcPLTransactionValue(BEFundsJournalBookDetail detail, FundsCalcFlags calcFlag, bool isInTax)
        {
            decimal plTransactionValue = 0;
            if ((calcFlag & FundsCalcFlags.KmkOrHojoPL) != 0)
            {
                BEKmk beKmk = this.GetDrCrKmk(detail.SlipData, detail.DrCrMode);
                if (beKmk != null && beKmk != BEKmk.Empty &&
                    beKmk.IsGroupType(KmkAttributeGroupType.ProfitAndLoss) && detail.PLTradeMode)
                {
                    // 内税対象の場合は消費税額も加算する
                    plTransactionValue += this.GetDrCrMoney(detail.SlipData, detail.DrCrMode);
                    if (isInTax)
                    {
                        plTransactionValue += this.GetDrCrTaxMoney(detail.SlipData, detail.DrCrMode);
                    }
                }
            }

            return plTransactionValue;
        }

        /// <summary> 候補一覧データを取得する（資金繰実績明細書キャッシュ・フロー設定一括出力用）</summary>
        /// <param name="beCondition">資金繰実績明細書用条件エンティティ</param>
        /// <param name="cashFlowItemOutputCondition">キャッシュ・フロー項目一括出力用条件エンティティ</param>
        /// <param name="buOutputCondition">部門出力条件エンティティ</param>
        /// <returns>候補一覧</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_CashFlow(BEAccCondition beCondition,
            CashFlowItemOutputCondition cashFlowItemOutputCondition, BuOutputCondition buOutputCondition)
        {
            // Returns each pair of a bu condition and a requested cash-flow item for which
            // ExistsJournal_CashFlow reports data. Constraints run first: the condition and both
            // output conditions must be non-null, all three must validate, and the bu output
            // condition must meet its spec. Cache sync, company, kmk list and cached hojo list
            // then follow, and together they feed CreateCashFlowOutputCandidateList.
            BusinessEntityResult<List<BEOutputCandidate>> returnValue = new BusinessEntityResult<List<BEOutputCandidate>>();

            BCFundsJournalBookMethodContext methodContext = new BCFundsJournalBookMethodContext(returnValue)
            {
                MethodCode = BCFundsJournalBook.MethodCode_FindOutputCandidate,
                Condition = beCondition,
                Constraints =
                {
                    new ExceptionConstraintConditionNotNull(),
                    new ExceptionConstraintEntityNotNull(
                        ExceptionConstraintEntityNotNull.CheckEntityType.Condition, cashFlowItemOutputCondition),
                    new ExceptionConstraintEntityNotNull(
                        ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition),
                    new ExceptionConstraintCondition(() => beCondition.Validate_FundsJournalBook_CashFlow(false, false)),
                    new ExceptionConstraintCondition(() => cashFlowItemOutputCondition.Validate(false)),
                    new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"),
                },
            };

            // Validate_FundsJournalBook_CashFlow is called here with (false, false), where the
            // ID-list and neighbour paths pass (false, true). This list has no master-existence,
            // lock or bu-consistency entries.
            returnValue = (BusinessEntityResult<List<BEOutputCandidate>>) methodContext.CheckConstraints();
            if (returnValue.Status == BusinessStatus.Error)
            {
                return returnValue;
            }

            // 同期キャッシュ
            BCReportLocalMastersSyncCacher syncLocalMastersCacher = new BCReportLocalMastersSyncCacher();
            // All four caches are synced because the cached hojo list is read below.
            syncLocalMastersCacher.SyncCachers.Add(new KmkSyncCacher());
            syncLocalMastersCacher.SyncCachers.Add(new HojoSyncCacher());
            syncLocalMastersCacher.SyncCachers.Add(new BuSyncCacher());
            syncLocalMastersCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if(!syncLocalMastersCacher.SyncCacheLocalMasters())
            {
                returnValue.SetErrorInfo(syncLocalMastersCacher.Result.ErrorCode.Substring(8), syncLocalMastersCacher.Result.ErrorMessage);
                returnValue.InnerResult = syncLocalMastersCacher.Result;

                return returnValue;
            }
            // The company comes first because RetrieveKmkList is given its
            // DefaultKmkAttributePattern.
            if (!methodContext.RetrieveComp()) { return returnValue; }

            // 科目情報取得
            if (!methodContext.RetrieveKmkList(methodContext.Comp.DefaultKmkAttributePattern, true)) { return returnValue; }

            // 補助情報取得
            BusinessEntityResult<List<BEHojo>> retHojo = BCFactory.Instance.CreateBCHojo().Find(
                new BEHojoCondition() { ByCache = true });
            if (retHojo.Status == BusinessStatus.Error)
            {
                returnValue.SetErrorInfo(retHojo.ErrorCode.Substring(8), retHojo.ErrorMessage);
                returnValue.InnerResult = retHojo;

                return returnValue;
            }
            
            // 候補一覧を取得する
            returnValue.Target = this.CreateCashFlowOutputCandidateList(beCondition,
                cashFlowItemOutputCondition.CashFlowItemIdList, buOutputCondition, methodContext.KmkList, retHojo.Target);

            return returnValue;
        }

        /// <summary>
        /// Precomputes the kmk IDs and hojo IDs mapped to each item, builds the bu conditions to
        /// try, then asks the data layer once for each bu condition and item. Results are ordered
        /// by bu condition, then by item order, so 3 bu conditions and 4 items make 12
        /// ExistsJournal_CashFlow calls. Each bu condition is written into beCondition.BuCondition,
        /// so the caller's condition ends up holding the last one that was not skipped.
        /// </summary>
        private List<BEOutputCandidate> CreateCashFlowOutputCandidateList(BEAccCondition beCondition,
            List<int> cashFlowItemIdList, BuOutputCondition buOutputCondition,
            List<BEKmk> kmkList, List<BEHojo> hojoList)
        {
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();

            // An empty item list returns an empty candidate list before any bu group is loaded or
            // any query is made.
            if (cashFlowItemIdList.Count == 0) { return outputCandidateList; }

            // キャッシュ・フロー項目IDに紐づく科目ID一覧、補助ID一覧を作成
            Dictionary<int, List<int>> cashFlowKmkDict = new Dictionary<int, List<int>>();
            // A repeated item ID would make Dictionary.Add throw ArgumentException.
            Dictionary<int, List<int>> cashFlowHojoDict = new Dictionary<int, List<int>>();
            cashFlowItemIdList.ForEach(cashFlowItemId =>
            {
                cashFlowKmkDict.Add(cashFlowItemId, this.GetCashFlowKmkList(cashFlowItemId, kmkList, beCondition.CFCalcType));
                cashFlowHojoDict.Add(cashFlowItemId, GetCashFlowHojoList(cashFlowItemId, hojoList, beCondition.CFCalcType));
            });

            // 出力部門条件一覧を作成
            List<BuCondition> buConditionList = new List<BuCondition>();
            // UnSelected means no bu filter: a single condition with BuId 0, for which
            // CreateIdListCondition adds no bu IDs.
            if (buOutputCondition.SelectType == SelectType.UnSelected)
            {
                buConditionList.Add(new BuCondition() { IsGroup = false, BuId = 0 });
            }
            else
            {
                // Otherwise the chosen bu conditions are tried in their given order.
                buConditionList.AddRange(buOutputCondition.BuIdList);
            }

            // 選択されている部門グループの情報を取得する
            Dictionary<int, BEBuGroup> beBuGroupDict = BCReportTool.LoadBuGroup(900, buOutputCondition);

            // 部門条件一覧のそれぞれの部門で、キャッシュ・フロー項目の該当データが存在するかチェック
            buConditionList.ForEach(buCondition =>
            {
                // A bu-group condition without a loaded BuGroup is resolved from the groups
                // returned by BCReportTool.LoadBuGroup. A group missing from that dictionary, or
                // one whose ExpandIdList is empty, gets no candidates. A condition that already
                // has its BuGroup, or a single bu, is used directly.
                if (buCondition.IsGroup && buCondition.BuId > 0 && buCondition.BuGroup == null)
                {
                    if (!beBuGroupDict.ContainsKey(buCondition.BuId)) { return; }

                    // 展開済み部門一覧が含まれている部門グループだけを、部門条件に設定して出力対象とする
                    BEBuGroup beBuGroup = beBuGroupDict[buCondition.BuId];
                    if (beBuGroup.ExpandIdList.Count == 0) { return; }

                    buCondition.BuGroup = beBuGroup;
                }

                // 条件エンティティに、出力条件の部門IDを設定
                beCondition.BuCondition = buCondition;

                // 資金繰実績明細書仕訳ID一覧取得エンティティを生成
                BEFundsJournalBookIdListCondition idListCondition = this.CreateIdListCondition(beCondition);

                // キャッシュ・フロー項目IDの該当データが存在するかチェックし、存在すれば出力対象候補に設定
                cashFlowItemIdList.ForEach(cashFlowItemId =>
                {
                    // idListCondition was built after BuCondition was set, so every query uses the
                    // current bu condition. It is built once for each bu condition and reused for
                    // all items.
                    if (DAFactory.Instance.CreateDAFundsJournalBook().
                        ExistsJournal_CashFlow(idListCondition, cashFlowKmkDict[cashFlowItemId], cashFlowHojoDict[cashFlowItemId]))
                    {
                        // The candidate holds the bu condition itself, including any BuGroup
                        // assigned just above.
                        outputCandidateList.Add(new BEOutputCandidate()
                        {
                            Bu = buCondition,
                            CashFlowItem = cashFlowItemId
                        });
                    }
                });
            });

            return outputCandidateList;
        }

        /// <summary>
        /// Lists the kmks whose CfPriorityMode is Kmk and that map to the item on either side.
        /// Under the direct method they match through DrCfDirectId or CrCfDirectId; otherwise
        /// through DrCfIndirectId, CrCfIndirectId or PlCfIndirectId. Kmks in hojo priority are not
        /// listed here.
        /// </summary>
        private List<int> GetCashFlowKmkList(int cashFlowItemId, List<BEKmk> kmkList, CFCalcType calcType)
        {
            return kmkList
                .Where(kmk =>
                    kmk.CfPriorityMode == CfPriorityMode.Kmk && (calcType == CFCalcType.DirectMethod
                        ? (kmk.DrCfDirectId == cashFlowItemId || kmk.CrCfDirectId == cashFlowItemId)
                        // 間接法ならば、損益伝票科目のキャッシュ・フロー項目IDも調査
                        : (kmk.DrCfIndirectId == cashFlowItemId || kmk.CrCfIndirectId == cashFlowItemId ||
                           kmk.PlCfIndirectId == cashFlowItemId)))
                .Select(kmk => kmk.Id)
                .ToList();
        }

        /// <summary>
        /// Lists hojo IDs mapped to the item by the same direct/indirect rule, with no
        /// CfPriorityMode test.
        /// </summary>
        private List<int> GetCashFlowHojoList(int cashFlowItemId, List<BEHojo> hojoList, CFCalcType calcType)
        {
            return hojoList
                .Where(hojo => calcType == CFCalcType.DirectMethod
                    ? (hojo.DrCfDirectId == cashFlowItemId || hojo.CrCfDirectId == cashFlowItemId)
                    // 間接法ならば、損益伝票科目のキャッシュ・フロー項目IDも調査
                    : (hojo.DrCfIndirectId == cashFlowItemId || hojo.CrCfIndirectId == cashFlowItemId ||
                       hojo.PlCfIndirectId == cashFlowItemId))
                .Select(hojo => hojo.Id)
                .ToList();
        }

        /// <summary> 候補一覧データを取得する（資金繰実績明細書資金繰設定一括出力用）</summary>
        /// <param name="beCondition">資金繰実績明細書用条件エンティティ</param>
        /// <param name="financingItemOutputCondition">資金繰計算項目一括出力用条件エンティティ</param>
        /// <returns>候補一覧</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_Financing(
            BEAccCondition beCondition, FinancingItemOutputCondition financingItemOutputCondition)
        {
            // Financing counterpart of FindOutputCandidate_CashFlow, with no bu output condition
            // and no hojo. The steps are constraints, sync without hojo, company and kmk list,
            // then one existence check for each requested item.
            BusinessEntityResult<List<BEOutputCandidate>> returnValue = new BusinessEntityResult<List<BEOutputCandidate>>();

            BCFundsJournalBookMethodContext methodContext = new BCFundsJournalBookMethodContext(returnValue)
            {
                MethodCode = BCFundsJournalBook.MethodCode_FindOutputCandidate,
                Condition = beCondition,
                Constraints =
                {
                    new ExceptionConstraintConditionNotNull(),
                    new ExceptionConstraintEntityNotNull(
                        ExceptionConstraintEntityNotNull.CheckEntityType.Condition, financingItemOutputCondition),
                    new ExceptionConstraintCondition(() => beCondition.Validate_FundsJournalBook_Financing(false, false)),
                    new ExceptionConstraintCondition(() => financingItemOutputCondition.Validate(false)),
                },
            };

            // Validate_FundsJournalBook_Financing is called with (false, false) here, and
            // financingItemOutputCondition must validate too.
            returnValue = (BusinessEntityResult<List<BEOutputCandidate>>) methodContext.CheckConstraints();
            if (returnValue.Status == BusinessStatus.Error)
            {
                return returnValue;
            }

            // 同期キャッシュ
            BCReportLocalMastersSyncCacher syncLocalMastersCacher = new BCReportLocalMastersSyncCacher();
            syncLocalMastersCacher.SyncCachers.Add(new KmkSyncCacher());
            syncLocalMastersCacher.SyncCachers.Add(new BuSyncCacher());
            syncLocalMastersCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!syncLocalMastersCacher.SyncCacheLocalMasters())
            {
                returnValue.SetErrorInfo(syncLocalMastersCacher.Result.ErrorCode.Substring(8), syncLocalMastersCacher.Result.ErrorMessage);
                returnValue.InnerResult = syncLocalMastersCacher.Result;

                return returnValue;
            }
            if (!methodContext.RetrieveComp()) { return returnValue; }

            // 科目情報取得
            if (!methodContext.RetrieveKmkList(methodContext.Comp.DefaultKmkAttributePattern, true)) { return returnValue; }
            
            // 候補一覧を取得する
            returnValue.Target = this.CreateFinancingOutputCandidateList(beCondition,
                financingItemOutputCondition.FinancingItemIdList, methodContext.KmkList);

            return returnValue;
        }

        /// <summary>
        /// Maps each financing item to the kmks whose DrFinancingId or CrFinancingId equals it, and
        /// builds one query condition from beCondition as given. For each item that
        /// ExistsJournal_Financing reports, it adds a candidate with a default BuCondition. Items 4
        /// and 9 give two calls and up to two candidates, in that order.
        /// </summary>
        private List<BEOutputCandidate> CreateFinancingOutputCandidateList(BEAccCondition beCondition,
            List<int> financingItemIdList, List<BEKmk> kmkList)
        {
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();

            if (financingItemIdList.Count == 0) { return outputCandidateList; }

            // 資金繰計算項目IDに紐づく科目ID一覧を作成
            Dictionary<int, List<int>> financingKmkDict = new Dictionary<int, List<int>>();
            // A repeated item ID makes Dictionary.Add throw, as in the cash-flow builder.
            financingItemIdList.ForEach(financingItemId =>
            {
                List<int> connectedKmkIdList = kmkList
                    .Where(kmk => kmk.DrFinancingId == financingItemId || kmk.CrFinancingId == financingItemId)
                    .Select(kmk => kmk.Id)
                    .ToList();
                financingKmkDict.Add(financingItemId, connectedKmkIdList);
            });

            // 資金繰実績明細書仕訳ID一覧取得エンティティを生成
            BEFundsJournalBookIdListCondition idListCondition = this.CreateIdListCondition(beCondition);

            // 資金繰計算項目IDの該当データが存在するかチェックし、存在すれば出力対象候補に設定
            financingItemIdList.ForEach(financingItemId =>
            {
                // The query condition is shared by every item, and only the kmk ID list changes
                // between calls.
                if (DAFactory.Instance.CreateDAFundsJournalBook().
                    ExistsJournal_Financing(idListCondition, financingKmkDict[financingItemId]))
                {
                    // Bu is a new default BuCondition, because this builder never splits
                    // candidates by bu.
                    outputCandidateList.Add(new BEOutputCandidate()
                    {
                        Bu = new BuCondition(),
                        FinancingItem = financingItemId
                    });
                }
            });

            return outputCandidateList;
        }

        /// <summary>
        /// Bit flags combined with |= and tested with &amp;. The values are distinct powers of two,
        /// so KmkOrHojoFund | Tax gives 5 and each bit can be tested on its own.
        /// </summary>
        [Flags]
        private enum FundsCalcFlags
        {
            None = 0,
            KmkOrHojoFund = 1,
            KmkOrHojoPL = 2,
            Tax = 4,
        }

        /// <summary>
        /// Refuses the selected cash-flow item with error 541 when it has one of four unique types,
        /// or when its attribute conflicts with the calc type. It requires a BCReportMethodContext
        /// and throws on null or on any other context type. When RetrieveCashFlowItem returns
        /// false, it returns without adding an error of its own.
        /// </summary>
        internal class ConstraintCannotCalcCashFlowItem : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                // 入力チェック
                if (methodContext == null) { throw AccExceptionFactory.CreateArgumentNullException("methodContext"); }
                BCReportMethodContext condition = methodContext as BCReportMethodContext;
                if (condition == null) { throw AccExceptionFactory.CreateArgumentException("methodContext"); }

                // キャッシュ・フロー項目情報取得
                if (!condition.RetrieveCashFlowItem()) { return; }

                // These four unique types are the ones GetNeighborCashFlowItemId also skips.
                if (condition.CashFlowItem.UniqueItemType == CfUniqueItemType.CashPackET ||
                    condition.CashFlowItem.UniqueItemType == CfUniqueItemType.DemandDepositPackET ||
                    condition.CashFlowItem.UniqueItemType == CfUniqueItemType.BalanceTaxDiscount ||
                    condition.CashFlowItem.UniqueItemType == CfUniqueItemType.BalanceTaxTax)
                {
                    // 指定した項目が集計対象外の場合
                    methodContext.SetConstraintError("541",
                        "指定したキャッシュ・フロー項目は集計できません。");
                    return;
                }
                BEAccCondition beCondition = methodContext.Condition as BEAccCondition;
                // The direct method refuses only attribute Indirect and the indirect method
                // refuses only Direct, so any other attribute passes both. The message names the
                // method through CFCalcTypeEx.ToStringEx.
                if ((beCondition.CFCalcType == CFCalcType.DirectMethod &&
                     condition.CashFlowItem.AttributeType == CfAttributeType.Indirect) ||
                    (beCondition.CFCalcType == CFCalcType.IndirectMethod &&
                     condition.CashFlowItem.AttributeType == CfAttributeType.Direct))
                {
                    // 指定した計算方式で使用できない項目の場合
                    string message = string.Format("{0}で使用できないキャッシュ・フロー項目が指定されているため、集計できません。",
                        CFCalcTypeEx.ToStringEx(beCondition.CFCalcType));
                    methodContext.SetConstraintError("541", message);
                    return;
                }
            }
        }

        /// <summary>
        /// Financing counterpart: error 542 for the two WithholdTax unique types, with the same
        /// context checks and no calc-type rule.
        /// </summary>
        internal class ConstraintCannotCalcFinancingItem : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                // 入力チェック
                if (methodContext == null) { throw AccExceptionFactory.CreateArgumentNullException("methodContext"); }
                BCReportMethodContext condition = methodContext as BCReportMethodContext;
                if (condition == null) { throw AccExceptionFactory.CreateArgumentException("methodContext"); }

                // 資金繰計算項目情報取得
                if (!condition.RetrieveFinancingItem()) { return; }

                // These two unique types are the ones GetNeighborFinancingItemId also skips.
                if (condition.FinancingItem.UniqueItemType == FnUniqueItemType.WithholdTaxDiscount ||
                    condition.FinancingItem.UniqueItemType == FnUniqueItemType.WithholdTaxTax)
                {
                    // 指定した項目が集計対象外の場合
                    methodContext.SetConstraintError("542",
                        "指定した資金繰計算項目は集計できません。");
                    return;
                }
            }
        }
    }
}
